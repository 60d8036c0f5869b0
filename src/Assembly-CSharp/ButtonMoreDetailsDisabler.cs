/*
 * Holds an Inspector-set button and object; Start has an empty body and touches neither.
 */
using UnityEngine;
using UnityEngine.UI;

public class ButtonMoreDetailsDisabler : MonoBehaviour
{
    [SerializeField]
    private Button disableButton;

    [SerializeField]
    private GameObject disableObject;

    private void Start()
    {
    }
}
