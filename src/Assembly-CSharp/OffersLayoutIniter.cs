/*
 * Waits five frames, then destroys customGameObject and itself.
 */
using UnityEngine;

public class OffersLayoutIniter : MonoBehaviour
{
    public GameObject customGameObject;

    private int framesLeft = 5;

    private void Start()
    {
    }

    private void Update()
    {
        // The pre-decrement from 5 reaches 0 on the fifth Update.
        if (--framesLeft <= 0)
        {
            UnityEngine.Object.Destroy(customGameObject);
            UnityEngine.Object.Destroy(this);
        }
    }
}
