// Stand-in for Unity's Camera: orthographic only; screen <-> world by
// world = camPos.xy + (screen - Screen/2) * (2 * orthographicSize / Screen.height).
namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public bool orthographic { get; set; } = true;
        public float orthographicSize { get; set; } = 5f;

        /// <summary>The first enabled active camera tagged "MainCamera" or named "Main Camera"; else the first such camera.</summary>
        public static Camera main
        {
            get
            {
                Camera first = null;
                foreach (var o in EngineLoop.FindObjects(typeof(Camera), false))
                {
                    var cam = (Camera)o;
                    if (!cam.enabled) continue;
                    if (cam.gameObject.tag == "MainCamera" || cam.gameObject.name == "Main Camera") return cam;
                    first ??= cam;
                }
                return first;
            }
        }

        float UnitsPerPixel => 2f * orthographicSize / Screen.height;

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            var p = transform.position;
            float k = UnitsPerPixel;
            return new Vector3(p.x + (position.x - Screen.width / 2f) * k, p.y + (position.y - Screen.height / 2f) * k, p.z + position.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            var p = transform.position;
            float k = UnitsPerPixel;
            return new Vector3((position.x - p.x) / k + Screen.width / 2f, (position.y - p.y) / k + Screen.height / 2f, position.z - p.z);
        }
    }
}
