// Stand-in for Unity's 2D physics (and the one 3D Rigidbody the wheel example spins): overlap only,
// no solver. Each fixed frame the boxes of active, enabled box colliders are compared and
// OnTrigger*2D / OnCollision*2D messages are sent to both objects; Raycast finds the nearest box.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    [Flags]
    public enum RigidbodyConstraints2D { None = 0, FreezePositionX = 1, FreezePositionY = 2, FreezePosition = 3, FreezeRotation = 4, FreezeAll = 7 }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        internal Rigidbody2D attachedRigidbody => GetComponentInParent<Rigidbody2D>();
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1f, 1f);
        public Vector2 offset;

        internal (float minX, float minY, float maxX, float maxY) Box()
        {
            var s = transform.lossyScale;
            var c = (Vector2)transform.position + new Vector2(offset.x * s.x, offset.y * s.y);
            float hw = Math.Abs(size.x * s.x) / 2f, hh = Math.Abs(size.y * s.y) / 2f;
            return (c.x - hw, c.y - hh, c.x + hw, c.y + hh);
        }
    }

    /// <summary>
    /// This never takes part in contacts or raycasts, because only BoxCollider2D boxes are gathered
    /// and tested. Unity's composite collider has a merged shape of its own.
    /// </summary>
    public class CompositeCollider2D : Collider2D { }

    public class Rigidbody2D : Component
    {
        public RigidbodyConstraints2D constraints;
        public float mass = 1f;
        public Vector2 position { get => transform.position; set => transform.position = new Vector3(value.x, value.y, transform.position.z); }
        /// <summary>Moves at once: there is no solver to sweep the body.</summary>
        public void MovePosition(Vector2 target) => position = target;
    }

    public class Collision2D
    {
        public Collider2D collider { get; internal set; }
        public GameObject gameObject => collider.gameObject;
        public Transform transform => collider.transform;
        public Rigidbody2D rigidbody => collider.attachedRigidbody;
    }

    /// <summary>
    /// This carries only the collider. Unity's RaycastHit2D also gives point, normal, distance and
    /// fraction, and converts to bool.
    /// </summary>
    public struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }
    }

    public static class Physics2D
    {
        static HashSet<(BoxCollider2D, BoxCollider2D)> touching = new HashSet<(BoxCollider2D, BoxCollider2D)>();

        static List<BoxCollider2D> Live() =>
            Engine.SceneObjects().Where(g => g.activeInHierarchy)
                .SelectMany(g => g.components.OfType<BoxCollider2D>()).Where(c => c.enabled && Object.Alive(c)).ToList();

        static bool Overlap(BoxCollider2D a, BoxCollider2D b)
        {
            var p = a.Box(); var q = b.Box();
            return p.minX < q.maxX && q.minX < p.maxX && p.minY < q.maxY && q.minY < p.maxY;
        }

        internal static void Step()
        {
            var live = Live();
            var now = new HashSet<(BoxCollider2D, BoxCollider2D)>();
            for (int i = 0; i < live.Count; i++)
                for (int j = i + 1; j < live.Count; j++)
                {
                    var a = live[i]; var b = live[j];
                    if (a.gameObject == b.gameObject) continue;
                    bool trigger = a.isTrigger || b.isTrigger;
                    // Trigger pairs are still tested when neither side has a Rigidbody2D. Unity
                    // sends no trigger or collision message unless at least one of the two
                    // colliders has a body.
                    if (!trigger && a.attachedRigidbody == null && b.attachedRigidbody == null) continue;
                    if (Overlap(a, b)) now.Add(Ordered(a, b));
                }
            var events = new List<(BoxCollider2D a, BoxCollider2D b, string phase)>();
            foreach (var pair in now) events.Add((pair.Item1, pair.Item2, touching.Contains(pair) ? "Stay" : "Enter"));
            foreach (var pair in touching)
                if (!now.Contains(pair) && Object.Alive(pair.Item1) && Object.Alive(pair.Item2)) events.Add((pair.Item1, pair.Item2, "Exit"));
            touching = now;
            foreach (var (a, b, phase) in events)
            {
                Send(a, b, phase);
                Send(b, a, phase);
            }
        }

        static (BoxCollider2D, BoxCollider2D) Ordered(BoxCollider2D a, BoxCollider2D b) =>
            a.gameObject.order <= b.gameObject.order ? (a, b) : (b, a);

        static void Send(BoxCollider2D self, BoxCollider2D other, string phase)
        {
            if (!Object.Alive(self.gameObject)) return;
            if (self.isTrigger || other.isTrigger) Engine.SendMessage(self.gameObject, "OnTrigger" + phase + "2D", new object[] { other });
            else Engine.SendMessage(self.gameObject, "OnCollision" + phase + "2D", new object[] { new Collision2D { collider = other } });
        }

        /// <summary>The nearest box the segment enters; boxes that hold the origin are left out.</summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance)
        {
            var hit = new RaycastHit2D();
            if (direction.sqrMagnitude == 0f) return hit;
            var dir = direction / direction.magnitude;
            float best = float.MaxValue;
            foreach (var c in Live())
            {
                var b = c.Box();
                if (origin.x > b.minX && origin.x < b.maxX && origin.y > b.minY && origin.y < b.maxY) continue;
                float tMin = 0f, tMax = distance;
                if (!Slab(origin.x, dir.x, b.minX, b.maxX, ref tMin, ref tMax) || !Slab(origin.y, dir.y, b.minY, b.maxY, ref tMin, ref tMax)) continue;
                if (tMin < best) { best = tMin; hit = new RaycastHit2D { collider = c }; }
            }
            return hit;
        }

        static bool Slab(float o, float d, float min, float max, ref float tMin, ref float tMax)
        {
            if (Math.Abs(d) < 1e-9f) return o >= min && o <= max;
            float t1 = (min - o) / d, t2 = (max - o) / d;
            if (t1 > t2) (t1, t2) = (t2, t1);
            tMin = Math.Max(tMin, t1);
            tMax = Math.Min(tMax, t2);
            return tMin <= tMax;
        }

        internal static void Clear() => touching.Clear();
    }

    public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }

    public class Rigidbody : Component
    {
        public float maxAngularVelocity = 7f;
        public Vector3 angularVelocity;

        /// <summary>Acceleration mode: torque × dt is added to the spin, kept within maxAngularVelocity.</summary>
        public void AddRelativeTorque(Vector3 torque, ForceMode mode)
        {
            // The mode argument is not read, and the torque is added on world axes. Unity's
            // AddRelativeTorque applies it in local space and scales it by the mode.
            angularVelocity += torque * Time.fixedDeltaTime;
            float m = angularVelocity.magnitude;
            if (m > maxAngularVelocity) angularVelocity = angularVelocity / m * maxAngularVelocity;
        }
    }
}
