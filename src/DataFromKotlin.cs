using UnityEngine;

public class DataFromKotlin : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    // Method wich will call from the Android Kotlin
    public void GetMessage(string message)
    {
        // Called by name from the Android side, so renaming this method breaks the call.
        Debug.Log("YANDEX_Unity_DataFromKotlin_" + message);
    }
}
