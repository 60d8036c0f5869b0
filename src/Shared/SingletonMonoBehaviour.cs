/*
 * Keeps one shared instance per T: Awake stores the component, and Instance searches the scene for
 * one whenever none is stored yet.
 */
using UnityEngine;

public class SingletonMonoBehaviour<T> : MonoBehaviour where T : MonoBehaviour
{
    private static T instance;

    public static T Instance
    {
        get
        {
            if (instance == null)
                instance = FindObjectOfType<T>();
            return instance;
        }
    }

    protected virtual void Awake()
    {
        instance = this as T;
    }
}
