// Stand-in for the Unity engine's physics (UnityEngine): box colliders as axis-aligned boxes on
// layers, with the ray, sphere cast and sphere check that the game's ground, footstep and water
// checks use.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled = true;
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = new Vector3(1, 1, 1);

        internal Vector3 min => transform.position + center - size * 0.5f;
        internal Vector3 max => transform.position + center + size * 0.5f;
    }

    public struct RaycastHit
    {
        public Collider collider;
        public float distance;
    }

    public enum QueryTriggerInteraction
    {
        UseGlobal,
        Ignore,
        Collide
    }

    public struct LayerMask
    {
        // The engine's own Default and Water layers, and the project's Ground layer.
        private static readonly Dictionary<string, int> _layers = new Dictionary<string, int> { ["Default"] = 0, ["Water"] = 4, ["Ground"] = 8 };

        public static int NameToLayer(string layerName) => _layers.GetValueOrDefault(layerName, -1);
        public static int GetMask(params string[] layerNames) => layerNames.Where(_layers.ContainsKey).Sum(n => 1 << _layers[n]);
    }

    public struct Scene
    {
        public PhysicsScene GetPhysicsScene() => new PhysicsScene();
    }

    public struct PhysicsScene
    {
        /// <summary>
        /// queryTriggerInteraction is ignored, unlike Unity, which uses it to include or skip
        /// trigger colliders.
        /// </summary>
        public bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask, QueryTriggerInteraction queryTriggerInteraction) =>
            Physics.Cast(origin, radius, direction, out hitInfo, maxDistance, layerMask);
    }

    public static class Physics
    {
        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance, int layerMask) => Cast(origin, 0, direction, out _, maxDistance, layerMask);

        public static bool CheckSphere(Vector3 position, float radius, int layerMask) => Colliders(layerMask).Any(box =>
        {
            Vector3 min = box.min, max = box.max;
            float squared = 0;
            for (int axis = 0; axis < 3; axis++)
            {
                float gap = Math.Clamp(position[axis], min[axis], max[axis]) - position[axis];
                squared += gap * gap;
            }
            return squared <= radius * radius;
        });

        // A sphere moves as a ray against each box grown by its radius; the nearest box entered
        // ahead of the origin is hit, and one the origin starts inside is not.
        internal static bool Cast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hit, float maxDistance, int layerMask)
        {
            hit = default;
            foreach (BoxCollider box in Colliders(layerMask))
            {
                Vector3 min = box.min, max = box.max;
                float near = float.NegativeInfinity, far = float.PositiveInfinity;
                for (int axis = 0; axis < 3; axis++)
                {
                    // Edges and corners of the grown box stay square, so casts hit near corners
                    // that Unity's rounded sweep would miss.
                    float low = min[axis] - radius, high = max[axis] + radius;
                    if (direction[axis] == 0)
                    {
                        if (origin[axis] < low || origin[axis] > high)
                            far = -1;
                        continue;
                    }
                    float t1 = (low - origin[axis]) / direction[axis], t2 = (high - origin[axis]) / direction[axis];
                    near = Math.Max(near, Math.Min(t1, t2));
                    far = Math.Min(far, Math.Max(t1, t2));
                }
                if (near >= 0 && near <= far && near <= maxDistance && (!hit.collider || near < hit.distance))
                    hit = new RaycastHit { collider = box, distance = near };
            }
            return hit.collider;
        }

        private static IEnumerable<BoxCollider> Colliders(int layerMask) =>
            PlayerLoop._objects.Where(o => o.activeInHierarchy && (layerMask & (1 << o.layer)) != 0)
                               .SelectMany(o => o._components.OfType<BoxCollider>())
                               .Where(c => c.enabled);
    }
}
