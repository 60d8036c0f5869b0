// Stand-in for Unity's DownloadHandler and DownloadHandlerBuffer: hold the body a request received.
using System.Text;

namespace UnityEngine.Networking
{
    public class DownloadHandler
    {
        private byte[] received;

        public byte[] data => received;

        public string text => received == null ? null : new UTF8Encoding(false).GetString(received).TrimStart('\uFEFF');

        internal void ReceiveData(byte[] body)
        {
            received = body;
        }
    }

    public sealed class DownloadHandlerBuffer : DownloadHandler
    {
    }
}
