// Stands in for Camera: an orthographic camera over a 1280x720 screen (orthographicSize 3.6: 100 pixels a world unit).
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float orthographicSize { get; set; } = 3.6f;
        public Color backgroundColor { get; set; } = new Color32(49, 77, 121, 5);
        public static Camera main => Engine.comps.OfType<Camera>().FirstOrDefault(c => !c.destroyed && c.enabled && c.CompareTag("MainCamera") && c.gameObject.activeInHierarchy);

        float PerPixel => orthographicSize * 2 / Screen.height;
        /// <summary>
        /// Only shifts and scales by the camera's position and orthographicSize; Unity also applies
        /// rotation and perspective projection.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            var c = transform.position;
            return new(c.x + (position.x - Screen.width / 2f) * PerPixel, c.y + (position.y - Screen.height / 2f) * PerPixel, c.z + position.z);
        }
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            var c = transform.position;
            return new((position.x - c.x) / PerPixel + Screen.width / 2f, (position.y - c.y) / PerPixel + Screen.height / 2f, position.z - c.z);
        }
    }
}
