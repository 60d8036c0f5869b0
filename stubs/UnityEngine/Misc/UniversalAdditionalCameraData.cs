// Stand-in for URP's UniversalAdditionalCameraData: the camera's overlay stack, kept on a component beside the Camera.
using System.Collections.Generic;

namespace UnityEngine.Rendering.Universal
{
    public class UniversalAdditionalCameraData : MonoBehaviour
    {
        public List<Camera> cameraStack { get; } = new List<Camera>();
    }

    public static class CameraExtensions
    {
        public static UniversalAdditionalCameraData GetUniversalAdditionalCameraData(this Camera camera)
        {
            UniversalAdditionalCameraData data = camera.gameObject.GetComponent<UniversalAdditionalCameraData>();
            if (data == null)
                data = camera.gameObject.AddComponent<UniversalAdditionalCameraData>();
            return data;
        }
    }
}
