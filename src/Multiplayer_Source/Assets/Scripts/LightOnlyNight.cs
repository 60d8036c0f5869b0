using UnityEngine;

public class LightOnlyNight : MonoBehaviour
{
    private Light My;
    private float Timer = 10.0f;

    // Use this for initialization
    private void Start()
    {
        My = GetComponent<Light>();
    }

    // Update is called once per frame
    private void Update()
    {
        Timer += Time.deltaTime * 5f;
        if (Timer > 10f)
        {
            // Random.Range with ints excludes the maximum, so Timer restarts at 0, 1 or 2. The
            // next night check then comes 1.6 to 2 s later.
            Timer = UnityEngine.Random.Range(0, 3);
            My.enabled = SavesManager.Profile.map.IsNightTime();
        }
    }
}
