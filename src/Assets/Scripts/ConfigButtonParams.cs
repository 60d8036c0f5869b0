/*
 * A component that only holds one GameObject reference, ButtonBorder.
 */
using UnityEngine;

public class ConfigButtonParams : MonoBehaviour
{
    public GameObject ButtonBorder;
}
