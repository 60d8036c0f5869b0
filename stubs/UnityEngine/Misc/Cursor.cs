// Stand-in for Unity's Cursor: visibility, lock state and image are only remembered.
namespace UnityEngine
{
    public static class Cursor
    {
        public static bool visible { get; set; } = true;
        public static CursorLockMode lockState { get; set; } = CursorLockMode.None;

        public static void SetCursor(Texture2D texture, Vector2 hotspot, CursorMode cursorMode)
        {
        }
    }

    public enum CursorLockMode
    {
        None = 0,
        Locked = 1,
        Confined = 2
    }

    public enum CursorMode
    {
        Auto = 0,
        ForceSoftware = 1
    }
}
