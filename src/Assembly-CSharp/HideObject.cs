/*
 * On Start the object deactivates itself unless pc is true; mobile is not read.
 */
using UnityEngine;

public class HideObject : MonoBehaviour
{
    public bool mobile;

    public bool pc;

    private void Start()
    {
        base.gameObject.SetActive(pc);
    }
}
