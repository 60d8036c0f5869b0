/*
 * Destroys its whole game object as soon as the component awakes.
 */
using UnityEngine;

public class Android_only : MonoBehaviour {

	void Awake ()
    {
        Destroy (gameObject);
    }
}
