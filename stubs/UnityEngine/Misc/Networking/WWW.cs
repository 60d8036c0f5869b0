// Stand-in for Unity's WWW: a GET request through UnityWebRequest that a coroutine can yield on.
using System;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction, IDisposable
    {
        private readonly Networking.UnityWebRequest request;

        public WWW(string url)
        {
            request = Networking.UnityWebRequest.Get(url);
            request.SendWebRequest();
        }

        public override bool keepWaiting => !request.isDone;

        public string error
        {
            get
            {
                if (!request.isDone)
                    return null;
                if (request.result == Networking.UnityWebRequest.Result.ConnectionError)
                    return request.error;
                if (request.responseCode >= 400)
                    return request.responseCode + " " + request.reasonPhrase;
                return null;
            }
        }

        public string text => request.isDone ? request.downloadHandler.text ?? "" : "";

        public void Dispose()
        {
            request.Dispose();
        }
    }
}
