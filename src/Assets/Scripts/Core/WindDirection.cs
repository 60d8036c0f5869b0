/*
 * Declares an empty MonoBehaviour subclass.
 */
using UnityEngine;

public class WindDirection : MonoBehaviour
{
}
