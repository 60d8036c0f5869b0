/*
 * Activates one level object by camera distance when CallUpdate is called; it has no Update of its
 * own, and it only touches the objects when the chosen level changes.
 */
using UnityEngine;

public class MyLOD : MonoBehaviour
{
    public GameObject[] Levels = new GameObject[0];
    public float[] Distances = new float[0];

    public int CurrentLevel { get; private set; } = -1;

    public void CallUpdate()
    {
        if (Levels.Length == 0 || H_camera.CurCamera == null)
            return;
        float distance = Vector3.Distance(H_camera.CurCamera.transform.position, transform.position);
        int level = 0;
        // Distances[k] is the upper bound for level k, and the result is capped at the last level.
        // For example, with three levels and Distances {10, 50}, a distance of 30 gives level 1.
        while (level < Distances.Length && level < Levels.Length - 1 && distance > Distances[level])
            level++;
        if (level == CurrentLevel)
            return;
        CurrentLevel = level;
        for (int i = 0; i < Levels.Length; i++)
        {
            if (Levels[i] != null)
                Levels[i].SetActive(i == level);
        }
    }
}
