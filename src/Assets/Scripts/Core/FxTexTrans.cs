/*
 * Declares a MonoBehaviour subclass with no members.
 */
using UnityEngine;

public class FxTexTrans : MonoBehaviour
{
}
