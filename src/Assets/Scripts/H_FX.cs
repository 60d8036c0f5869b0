/*
 * Wraps a particle effect that starts hidden and idle. PlayFX turns emission on, may play its
 * sound, and arms a timer. LateUpdate stops emission when the timer runs out and destroys the
 * object once no particles remain, if that was asked for.
 */
using UnityEngine;

public class H_FX : MonoBehaviour {
    public bool PlayOnAwake;
    public float PlayOnAwake_Sec;

    public int FxPercentWithSound;
    public bool DeleteWhenNoParticles;

    public float seconds;
    AudioSource mySFX;
    bool SndLoop;

    public void PlayFX(float Sec = 0) {
        seconds = Sec;
        if (Sec > 0f || DeleteWhenNoParticles == true)
            enabled = true;
        GetComponent<ParticleSystem>().enableEmission = true;

        if (mySFX != null) {
            // The roll gives 0–99 and compares with <=, so FxPercentWithSound 30 plays the sound
            // on 31 rolls in 100.
            if (Random.Range(0, 100) <= FxPercentWithSound) {
                mySFX.loop = SndLoop;
                mySFX.Play();
            }
        }
    }

    // Use this for initialization
    void Awake() {
        if (GetComponent<AudioSource>() != null) {
            mySFX = GetComponent<AudioSource>();
            SndLoop = mySFX.loop;
        }
        GetComponent<ParticleSystem>().enableEmission = false;
        enabled = false;

        if (PlayOnAwake == true)
            PlayFX(PlayOnAwake_Sec);
    }

    // Update is called once per frame
    void LateUpdate() {
        // A Sec of 0 never starts the timer, so emission stays on until something else stops it.
        if (seconds > 0) {
            seconds -= Time.deltaTime;
            if (seconds < 0) {
                GetComponent<ParticleSystem>().enableEmission = false;
                if (!DeleteWhenNoParticles)
                    enabled = false;
                if (mySFX != null)
                    mySFX.loop = false;
            }
        }
        if (DeleteWhenNoParticles == true)
            if (GetComponent<ParticleSystem>().particleCount == 0)
                if (GetComponent<ParticleSystem>().enableEmission == false) {
                    Destroy(gameObject, 0f);
                }
    }

}
