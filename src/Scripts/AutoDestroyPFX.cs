/*
 * Destroys its game object once the delay has run out and the attached particle system has no live
 * particles, or right away if none is attached.
 */
using UnityEngine;

public class AutoDestroyPFX : MonoBehaviour {

    [SerializeField]
    private float waitSecond = 0.5f;
    private ParticleSystem ps;

    void Start ()
    {
        ps = GetComponent<ParticleSystem>();
    }

    void Update ()
    {
        waitSecond -= Time.deltaTime;

        if (waitSecond < 0)
        {
            if (ps == null || ps.particleCount == 0)
            {
                Destroy (gameObject);
            }
        }
    }
}
