/*
 * An empty MonoBehaviour that adds no fields or behaviour.
 */
using UnityEngine;

public class RateMeDialog : MonoBehaviour
{
}
