/*
 * Plays the Shine animation once at random intervals: the first play comes 0 to 12.5 seconds after
 * enabling, then a new 25 to 30 second countdown starts whenever the animation has finished. The
 * countdown uses unscaled time, so it continues while the time scale is zero.
 */
using UnityEngine;


public class GoldButtonEffect : MonoBehaviour
{
    [SerializeField] private Animation Shine;

    private const float ANIM_DURATION = 3.433f;
    private const float INTERVAL = 25f;

    private float deltaTimePause;

    private void Start()
    {
        Shine.wrapMode = WrapMode.Once;
    }

    private void OnEnable()
    {
        Shine.Stop();
        deltaTimePause = Random.Range(0f, INTERVAL/2);
    }

    void Update()
    {
        if (!Shine.isPlaying && deltaTimePause <= 0f)
        {
            deltaTimePause = (INTERVAL + Random.Range(0f, 5f));
        }
        else
        {
            deltaTimePause -= Time.unscaledDeltaTime;
            if (deltaTimePause <= 0f)
            {
                Shine.Play();
            }
        }
    }
}
