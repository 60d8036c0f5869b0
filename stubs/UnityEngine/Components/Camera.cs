// Stand-in for Unity's Camera: a full-screen pinhole (or orthographic) projection worked out from its transform; nothing is rendered.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;
        public float nearClipPlane = 0.3f;
        public float farClipPlane = 1000f;
        public bool orthographic;
        public float orthographicSize = 5f;
        public int cullingMask = -1;

        /// <summary>
        /// The camera here always covers the whole screen. Unity's pixelWidth and pixelHeight come
        /// from the camera's viewport rectangle, which can be smaller.
        /// </summary>
        public int pixelWidth => Screen.width;
        public int pixelHeight => Screen.height;
        /// <summary>
        /// The aspect is read-only here, while Unity's aspect can also be set to override the
        /// screen ratio.
        /// </summary>
        public float aspect => pixelHeight > 0 ? (float)pixelWidth / pixelHeight : 1f;

        public static Camera[] allCameras
        {
            get
            {
                List<Camera> cameras = new List<Camera>();
                foreach (Camera camera in FindObjectsOfType<Camera>())
                    if (camera.isActiveAndEnabled)
                        cameras.Add(camera);
                return cameras.ToArray();
            }
        }

        // Half the view's height and width at distance 1 (perspective) or in world units (orthographic).
        float HalfHeight => orthographic ? orthographicSize : Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
        float HalfWidth => HalfHeight * aspect;

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float scale = orthographic || local.z == 0f ? 1f : local.z;
            float nx = local.x / (scale * HalfWidth);
            float ny = local.y / (scale * HalfHeight);
            return new Vector3((nx + 1f) * 0.5f * pixelWidth, (ny + 1f) * 0.5f * pixelHeight, local.z);
        }

        // position.z is the distance in front of the camera.
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float nx = pixelWidth > 0 ? position.x / pixelWidth * 2f - 1f : 0f;
            float ny = pixelHeight > 0 ? position.y / pixelHeight * 2f - 1f : 0f;
            float scale = orthographic ? 1f : position.z;
            Vector3 local = new Vector3(nx * HalfWidth * scale, ny * HalfHeight * scale, position.z);
            return transform.position + transform.rotation * local;
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            Vector3 near = ScreenToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
            Vector3 direction = orthographic ? transform.forward : (near - transform.position).normalized;
            return new Ray(near, direction);
        }
    }
}
