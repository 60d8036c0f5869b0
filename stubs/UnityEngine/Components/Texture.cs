// Stand-in for Unity's Texture and Texture2D: a named size with no pixels.
namespace UnityEngine
{
    public class Texture : Object
    {
        public int width;
        public int height;
    }

    public class Texture2D : Texture
    {
        public Texture2D()
        {
        }

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }
    }
}
