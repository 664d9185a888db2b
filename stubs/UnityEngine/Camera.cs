// Stand-in for Unity's Camera (UnityEngine): a perspective projection through the camera's
// transform and its viewport rect on the screen; main is the enabled camera tagged MainCamera. Nothing is drawn.
using System;
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        /// <summary>
        /// Fixed at 0.3, Unity's default near clip plane; unlike Unity, it can't be set, so every
        /// ScreenPointToRay starts its ray at a depth of 0.3 in front of the camera.
        /// </summary>
        const float nearClipPlane = 0.3f;

        public float fieldOfView { get; set; } = 60f;
        public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);
        public int cullingMask { get; set; } = -1;
        public RenderingPath renderingPath { get; set; } = RenderingPath.UsePlayerSettings;

        public static Camera main
        {
            get
            {
                return EngineHost.objects.Where(g => !g.destroyed && g.tag == "MainCamera")
                    .Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.isActiveAndEnabled);
            }
        }

        float Width { get { return rect.width * Screen.width; } }
        float Height { get { return rect.height * Screen.height; } }

        // half the view's height at the given distance in front of the camera
        float HalfHeight(float depth) { return depth * (float)Math.Tan(fieldOfView * Math.PI / 360.0); }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 v = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float halfHeight = HalfHeight(v.z), halfWidth = halfHeight * Width / Height;
            return new Vector3(rect.x * Screen.width + (v.x / halfWidth + 1f) * 0.5f * Width,
                               rect.y * Screen.height + (v.y / halfHeight + 1f) * 0.5f * Height, v.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float halfHeight = HalfHeight(position.z), halfWidth = halfHeight * Width / Height;
            var v = new Vector3(((position.x - rect.x * Screen.width) / Width * 2f - 1f) * halfWidth,
                                ((position.y - rect.y * Screen.height) / Height * 2f - 1f) * halfHeight, position.z);
            return transform.position + transform.rotation * v;
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            Vector3 origin = ScreenToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
            return new Ray(origin, origin - transform.position);
        }
    }
}
