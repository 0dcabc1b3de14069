// Stand-in for Unity's physics: box colliders placed by their transform, raycasts, trigger messages and
// rigidbodies that move by their velocity. No forces, gravity or collision response.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool isTrigger;
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        Vector3 worldCenter => transform.position + transform.rotation * Vector3.Scale(center, transform.localScale);

        // The box's three half-edges in world space.
        Vector3[] halfEdges => new[] { Vector3.right, Vector3.up, Vector3.forward }
            .Select((axis, i) => transform.rotation * axis * Mathf.Abs(size[i] * transform.localScale[i]) / 2f).ToArray();

        // Separating axis test between two oriented boxes.
        internal bool Overlaps(BoxCollider other)
        {
            Vector3[] a = halfEdges, b = other.halfEdges;
            Vector3 between = other.worldCenter - worldCenter;
            IEnumerable<Vector3> axes = a.Concat(b).Concat(a.SelectMany(u => b.Select(v => Vector3.Cross(u, v))));
            return axes.All(l => Mathf.Abs(Vector3.Dot(between, l)) <=
                a.Concat(b).Sum(e => Mathf.Abs(Vector3.Dot(e, l))) + 1e-5f);
        }

        // Distance along the ray to where it enters the box; null when it misses or starts inside or on it.
        internal float? Entry(Vector3 origin, Vector3 direction)
        {
            Quaternion toLocal = transform.rotation.inverse;
            Vector3 o = toLocal * (origin - worldCenter), d = toLocal * direction;
            float near = float.NegativeInfinity, far = float.PositiveInfinity;
            for (int i = 0; i < 3; i++)
            {
                float half = Mathf.Abs(size[i] * transform.localScale[i]) / 2f;
                if (Mathf.Abs(d[i]) < 1e-8f)
                {
                    if (Mathf.Abs(o[i]) > half) return null;
                    continue;
                }
                float t1 = (-half - o[i]) / d[i], t2 = (half - o[i]) / d[i];
                near = System.Math.Max(near, System.Math.Min(t1, t2));
                far = System.Math.Min(far, System.Math.Max(t1, t2));
            }
            return near <= far && near > 1e-4f ? near : null;
        }
    }

    public class Rigidbody : Component
    {
        public Vector3 linearVelocity;
    }

    public struct RaycastHit
    {
        public Vector3 point;
        public float distance;
        public Collider collider;
    }

    public static class Physics
    {
        internal static readonly HashSet<(BoxCollider, BoxCollider)> touching = new HashSet<(BoxCollider, BoxCollider)>();

        // The nearest collider on the mask's layers that the ray enters; one holding the origin is skipped.
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = -1)
        {
            Vector3 dir = direction.normalized;
            hitInfo = default;
            foreach (BoxCollider box in Engine.Components<BoxCollider>().Where(c => (layerMask & (1 << c.gameObject.layer)) != 0))
                if (box.Entry(origin, dir) is float distance && distance <= maxDistance && (hitInfo.collider == null || distance < hitInfo.distance))
                    hitInfo = new RaycastHit { point = origin + dir * distance, distance = distance, collider = box };
            return hitInfo.collider != null;
        }

        // One physics step: rigidbodies move, then the trigger messages for every pair where one is a trigger.
        internal static void Step()
        {
            foreach (Rigidbody body in Engine.Components<Rigidbody>())
                body.transform.position += body.linearVelocity * Time.deltaTime;

            List<BoxCollider> colliders = Engine.Components<BoxCollider>();
            var now = new HashSet<(BoxCollider, BoxCollider)>();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                    if ((colliders[i].isTrigger || colliders[j].isTrigger) && colliders[i].Overlaps(colliders[j]))
                        now.Add((colliders[i], colliders[j]));

            var left = touching.Where(pair => !now.Contains(pair) && colliders.Contains(pair.Item1) && colliders.Contains(pair.Item2)).ToList();
            foreach (var pair in now)
                Tell(pair, touching.Contains(pair) ? "OnTriggerStay" : "OnTriggerEnter");
            foreach (var pair in left)
                Tell(pair, "OnTriggerExit");
            touching.Clear();
            touching.UnionWith(now);
        }

        static void Tell((BoxCollider a, BoxCollider b) pair, string message)
        {
            foreach (MonoBehaviour behaviour in pair.a.gameObject.components.OfType<MonoBehaviour>().ToList())
                Engine.Call(behaviour, message, pair.b);
            foreach (MonoBehaviour behaviour in pair.b.gameObject.components.OfType<MonoBehaviour>().ToList())
                Engine.Call(behaviour, message, pair.a);
        }
    }
}
