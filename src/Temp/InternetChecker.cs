/*
 * Declares a singleton component that adds no members of its own.
 */
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

public class InternetChecker : SingletonMonoBehaviour<InternetChecker>
{        
}
