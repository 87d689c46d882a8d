// Stand-in for the Unity engine, written for this project; not Unity's code.
// An orthographic camera that maps screen pixels to world points.
namespace UnityEngine
{
    public sealed class Camera : Behaviour
    {
        public bool orthographic = true;
        public float orthographicSize = 5f;

        /// <summary>The first enabled camera on an active object, in creation order, or null.</summary>
        public static Camera main
        {
            get
            {
                foreach (Component c in Engine.LiveComponents())
                {
                    Camera cam = c as Camera;
                    if ((object)cam != null && cam.enabled && cam.gameObject.activeInHierarchy)
                    {
                        return cam;
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// x and y: position + (screen - (Screen.width / 2, Screen.height / 2)) * 2 * orthographicSize / Screen.height;
        /// z: position.z + screen.z.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 screen)
        {
            Vector3 p = transform.position;
            float unit = 2f * orthographicSize / Screen.height;
            return new Vector3(
                p.x + (screen.x - Screen.width / 2f) * unit,
                p.y + (screen.y - Screen.height / 2f) * unit,
                p.z + screen.z);
        }
    }
}
