// Stand-in for Unity, which is not rebuilt: colliders, rays, layers and the top-down camera that
// the PELDATOR scripts call.
using System;
using System.Linq;

namespace UnityEngine
{
    public struct Bounds
    {
        public Vector3 center;
        public Vector3 size;

        public Bounds(Vector3 center, Vector3 size)
        {
            this.center = center;
            this.size = size;
        }

        public Vector3 min => center - size * 0.5f;
        public Vector3 max => center + size * 0.5f;

        public bool Contains(Vector3 point) => Intersects(new Bounds(point, Vector3.zero));

        public bool Intersects(Bounds other)
        {
            Vector3 low = min;
            Vector3 high = max;
            return Enumerable.Range(0, 3).All(axis => low[axis] <= other.max[axis] && high[axis] >= other.min[axis]);
        }

        /// <summary>
        /// The distance along the ray to where it enters the box, 0 when it starts inside.
        /// </summary>
        public bool IntersectRay(Ray ray, out float distance)
        {
            float near = 0;
            float far = float.PositiveInfinity;
            for (int axis = 0; axis < 3; axis++)
            {
                float origin = ray.origin[axis];
                float direction = ray.direction[axis];
                if (direction == 0)
                {
                    if (origin < min[axis] || origin > max[axis])
                    {
                        far = -1;
                    }
                    continue;
                }
                float t1 = (min[axis] - origin) / direction;
                float t2 = (max[axis] - origin) / direction;
                near = Math.Max(near, Math.Min(t1, t2));
                far = Math.Min(far, Math.Max(t1, t2));
            }
            distance = near;
            return near <= far;
        }
    }

    public struct Ray
    {
        public Vector3 origin;
        public Vector3 direction;

        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            this.direction = direction;
        }
    }

    public struct RaycastHit
    {
        public Vector3 point;
        public Collider collider;
    }

    public abstract class Collider : Behaviour
    {
        public abstract Bounds bounds { get; }
    }

    /// <summary>
    /// Its bounds follow the transform's position and scale.
    /// </summary>
    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = new Vector3(1, 1, 1);

        public override Bounds bounds => new Bounds(transform.position + center, Vector3.Scale(size, transform.localScale));
    }

    public static class Physics
    {
        /// <summary>
        /// Hits the nearest enabled collider of an active object on a layer in the mask.
        /// </summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask = ~0)
        {
            hitInfo = new RaycastHit();
            float nearest = float.PositiveInfinity;
            foreach (Collider collider in Player.Colliders().Where(c => (layerMask & (1 << c.gameObject.layer)) != 0))
            {
                if (collider.bounds.IntersectRay(ray, out float distance) && distance <= maxDistance && distance < nearest)
                {
                    nearest = distance;
                    hitInfo = new RaycastHit { point = ray.origin + ray.direction * distance, collider = collider };
                }
            }
            return hitInfo.collider != null;
        }
    }

    public struct LayerMask
    {
        private static readonly string[] names = new string[32];

        /// <summary>
        /// The project's layer settings: the host names its layers here.
        /// </summary>
        public static void SetLayerName(int layer, string name) => names[layer] = name;

        public static int GetMask(params string[] layerNames) => layerNames.Select(n => Array.IndexOf(names, n)).Where(l => l >= 0).Aggregate(0, (mask, l) => mask | (1 << l));
    }

    /// <summary>
    /// Looks straight down: a screen point (x, y) lies over the world point (x, z = y).
    /// </summary>
    public class Camera : Behaviour
    {
        public static Camera main => Player.objects.FirstOrDefault(o => o.tag == "MainCamera" && o.activeInHierarchy)?.GetComponent<Camera>();

        public Ray ScreenPointToRay(Vector3 position) => new Ray(new Vector3(position.x, transform.position.y, position.y), Vector3.down);
    }
}
