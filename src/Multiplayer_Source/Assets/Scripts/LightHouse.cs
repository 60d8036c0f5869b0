/*
 * Shows or hides the renderers on this object and its first child. The test is whether the camera
 * is within 105 units, measured as Manhattan distance on the XZ plane. The renderers are touched
 * only when visibility changes.
 */
using UnityEngine;

public class LightHouse : MonoBehaviour
{
    private Vector3 LightCoord;
    private bool IAmVisible = true;

    // Use this for initialization
    private void Start()
    {
        LightCoord = transform.position;
    }

    // Update is called once per frame
    private void Update()
    {
        bool NewVis = (Mathf.Abs(LightCoord.x - H_camera.CurCamera.transform.position.x) + Mathf.Abs(LightCoord.z - H_camera.CurCamera.transform.position.z)) < 105.0f;
        if (NewVis != IAmVisible)
        {
            IAmVisible = NewVis;
            transform.GetChild(0).GetComponent<Renderer>().enabled = IAmVisible;
            gameObject.GetComponent<Renderer>().enabled = IAmVisible;
        }
    }
}
