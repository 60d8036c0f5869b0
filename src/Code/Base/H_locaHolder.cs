/*
 * Component carrying a single LocaLink string, null unless set.
 */
using UnityEngine;

public class H_locaHolder : MonoBehaviour {
    public string LocaLink = null;
}
