// Stand-in for Unity's UploadHandler and UploadHandlerRaw: the body a request sends.
namespace UnityEngine.Networking
{
    public class UploadHandler
    {
        public byte[] data { get; protected set; }
    }

    public sealed class UploadHandlerRaw : UploadHandler
    {
        public UploadHandlerRaw(byte[] data)
        {
            this.data = data;
        }
    }
}
