/*
 * Serializable set of a pistol's damage, reload and shot values plus its icon.
 */
using System;
using UnityEngine;

[Serializable]
public class PistolData
{
    public int Damage;
    public int Reload;
    public int Shoots;
    public Sprite Icon;
}
