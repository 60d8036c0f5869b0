/*
 * A coroutine that stops the Shine animation twelve seconds after a caller starts WaitStop.
 */
using System.Collections;
using UnityEngine;


public class FlareEffect : MonoBehaviour
{
    [SerializeField] private Animation Shine;

    private void Start()
    {
    }

    public IEnumerator WaitStop()
    {
        yield return new WaitForSeconds(12f);
        Shine.Stop();
    }

    public void StopPlay()
    {
    }
}
