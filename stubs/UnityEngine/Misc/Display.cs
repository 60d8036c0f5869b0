// Stand-in for Unity's Display: one 1920x1080 monitor, the same size as Screen's start size.
namespace UnityEngine
{
    public class Display
    {
        public static Display main { get; } = new Display();

        public int systemWidth => 1920;
        public int systemHeight => 1080;
    }
}
