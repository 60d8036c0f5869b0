/*
 * On start, fetches the current Android activity, then on its UI thread serializes fixed game and
 * provider ids, a test user and a fresh payment UUID to JSON and passes them to startYandexSDK.
 */
using UnityEngine;

public class YandexPayExample : MonoBehaviour
{
    // this is how you can interact with your android
    AndroidJavaClass androidJC;
    /// <summary>
    /// Kept as a field because runOnUiThread needs this activity after Start returns.
    /// </summary>
    AndroidJavaObject jo;


    void Start()
    {
        Debug.Log("YANDEX_Unity_Start");

        androidJC = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        jo = androidJC.GetStatic<AndroidJavaObject>("currentActivity");
        jo.Call("runOnUiThread", new AndroidJavaRunnable(runOnUiThread));
    }

    public class YandexMetadata
    {
        public int game_id;
        public int provider_id;
        public string user_id;

        public string client_payment_uuid;
    }


    private void runOnUiThread()
    {
        string metadataStr = JsonUtility.ToJson(new YandexMetadata { game_id = 111, provider_id = 629, user_id = "TestUser01", client_payment_uuid = YandexPaySDK.GetRandomUUID() });

        // payment part
        AndroidJavaObject activityClass = new AndroidJavaObject(Application.identifier+".yandex.YandexPayActivity");
        // The activity class name is the app identifier with ".yandex.YandexPayActivity" appended.
        activityClass.Call("startYandexSDK", jo, metadataStr);
    }


}
