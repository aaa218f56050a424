// Stand-in for the Unity engine's camera and ray casts, which cannot be had here: a camera looking
// straight down, where the screen point (x, y) is the world point (x, z).
using System;
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public static Camera main => Object.FindObjectsOfType<Camera>().FirstOrDefault();

        public Ray ScreenPointToRay(Vector3 position)
        {
            return new Ray { origin = new Vector3(position.x, transform.position.y, position.y) };
        }
    }

    public struct Ray
    {
        public Vector3 origin;
    }

    public struct RaycastHit
    {
        public Transform transform;
    }

    public struct LayerMask
    {
        public int value;

        public static implicit operator int(LayerMask mask)
        {
            return mask.value;
        }

        public static implicit operator LayerMask(int value)
        {
            return new LayerMask { value = value };
        }
    }

    public static class Physics
    {
        /// <summary>
        /// Hits the active object, on a layer in the mask, whose one-unit square around its
        /// position holds the ray's point; the topmost where several do.
        /// </summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = new RaycastHit();
            foreach (GameObject go in Object.FindObjectsOfType<GameObject>())
            {
                Vector3 p = go.transform.position;
                if ((layerMask & 1 << go.layer) != 0 && Math.Abs(p.x - ray.origin.x) <= 0.5f && Math.Abs(p.z - ray.origin.z) <= 0.5f
                    && (hitInfo.transform == null || p.y > hitInfo.transform.position.y))
                {
                    hitInfo.transform = go.transform;
                }
            }
            return hitInfo.transform != null;
        }
    }
}
