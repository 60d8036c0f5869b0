/*
 * Shows or hides the objects in Islands. UpdateIslands moves this object to offset, then activates
 * only islands within ShowDistance of the player's ship, measured on the horizontal plane, or of
 * offset when there is no ship. HideIslands deactivates them all; UnloadResources destroys them
 * and empties the array.
 */
using UnityEngine;

public class MapController : SingletonMonoBehaviour<MapController>
{
    public GameObject[] Islands = new GameObject[0];
    public float ShowDistance = 60f;

    public void UpdateIslands(Vector3 offset)
    {
        transform.position = offset;
        Vector3 center = T_Core.MyShip != null ? T_Core.MyShip.transform.position : offset;
        foreach (GameObject island in Islands)
        {
            if (island == null)
                continue;
            Vector3 delta = island.transform.position - center;
            delta.y = 0f;
            island.SetActive(delta.sqrMagnitude <= ShowDistance * ShowDistance);
        }
    }

    public void HideIslands()
    {
        foreach (GameObject island in Islands)
        {
            if (island != null)
                island.SetActive(false);
        }
    }

    public void UnloadResources()
    {
        foreach (GameObject island in Islands)
        {
            if (island != null)
                Destroy(island);
        }
        Islands = new GameObject[0];
    }
}
