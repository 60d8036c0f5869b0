public static class RandomExtra
{
    public static float Range1To100Float()
    {
        return UnityEngine.Random.Range(1f, 100f);
    }
}
