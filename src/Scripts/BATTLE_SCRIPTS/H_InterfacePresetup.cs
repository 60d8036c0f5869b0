/*
 * Exposes its Loader object through the static singletone, which Awake sets.
 */
using UnityEngine;

public class H_InterfacePresetup : MonoBehaviour
{
    public static H_InterfacePresetup singletone;

    public GameObject Loader;

    private void Awake()
    {
        singletone = this;
    }
}
