/*
 * Save-data format version numbers; version 2 is both current and hash-checked.
 */
using UnityEngine;

public class DaveDataConstants : MonoBehaviour
{

    public const int SAVEDATA_CURRENT_VERSION = 2;
    public const int SAVEDATA_VERSION_WITH_CHECK_HASH = 2;

}
