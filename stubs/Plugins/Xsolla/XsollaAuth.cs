// Stand-in for the Xsolla Login SDK (Xsolla.Auth): sign-in is not available here, every attempt fails with "not signed in".
using System;
using Xsolla.Core;

namespace Xsolla.Auth
{
    public class XsollaAuth : MonoSingleton<XsollaAuth>
    {
        public void AuthViaDeviceID(DeviceType deviceType, string device, string deviceId, string payload = null, string state = null, Action<string> onSuccess = null, Action<Error> onError = null)
        {
            onError?.Invoke(new Error("not signed in"));
        }
    }
}
