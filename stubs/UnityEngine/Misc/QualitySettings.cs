// Stand-in for Unity's QualitySettings: the anti-aliasing level is only remembered.
namespace UnityEngine
{
    public static class QualitySettings
    {
        public static int antiAliasing { get; set; }
    }
}
