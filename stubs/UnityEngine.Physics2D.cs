// Plain stand-in for the Unity engine's 2D physics: axis-aligned boxes and circles, bodies moved by their velocity
// each fixed step, landing on what they fall onto, collision and trigger messages, box casts and overlaps.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode2D { Force, Impulse }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float angularVelocity;
        public float gravityScale = 1;
        public float mass = 1;
        public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force) =>
            velocity += force / mass * (mode == ForceMode2D.Impulse ? 1 : Time.fixedDeltaTime);
    }

    public class Collider2D : Component
    {
        public bool isTrigger;
        public Vector2 offset;
        internal virtual Vector2 Size => Vector2.zero;
        public Bounds bounds { get { var l = transform.lossyScale; return new Bounds(transform.position + (Vector3)offset, new Vector3(Size.x * l.x, Size.y * l.y, 0)); } }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;
        internal override Vector2 Size => size;
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
        internal override Vector2 Size => Vector2.one * radius * 2;
        internal float WorldRadius => radius * Mathf.Max(transform.lossyScale.x, transform.lossyScale.y);
    }

    public class Collision2D
    {
        public GameObject gameObject;
        public Collider2D collider;
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
        public Vector2 point;
        public float distance;
    }

    [Serializable]
    public struct LayerMask
    {
        public int value;
        /// <summary>
        /// Layer names come from this fixed table here, whereas Unity reads them from the project's
        /// tag and layer settings; an unknown name gives -1 in both.
        /// </summary>
        static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI", "Ground", "Block" };
        public static int NameToLayer(string layerName) => Array.IndexOf(names, layerName);
        public static implicit operator int(LayerMask mask) => mask.value;
        public static implicit operator LayerMask(int value) => new LayerMask { value = value };
    }

    public static class Physics2D
    {
        const float Eps = 0.001f;
        public static Vector2 gravity = new Vector2(0, -9.81f);
        static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>(), overlapping = new HashSet<(Collider2D, Collider2D)>();

        internal static void Step(float dt)
        {
            var all = Object.FindObjectsOfType<Collider2D>();
            foreach (var body in Object.FindObjectsOfType<Rigidbody2D>())
            {
                var t = body.transform;
                var own = body.gameObject.GetComponents<Collider2D>().Where(c => !c.isTrigger).ToArray();
                var solid = all.Where(c => !c.isTrigger && c.gameObject != body.gameObject && !own.Any(o => Overlap(o, c, -Eps))).ToArray();
                var touched = solid.Where(c => own.Any(o => Overlap(o, c, Eps))).ToArray();
                body.velocity += gravity * body.gravityScale * dt;
                var prev = t.position;
                t.position = prev + (Vector3)(body.velocity * dt);
                t.eulerAngles = new Vector3(0, 0, t.eulerAngles.z + body.angularVelocity * dt);
                foreach (var o in own)
                    foreach (var c in solid)
                        if (Overlap(o, c, -Eps))
                        {
                            float lift = c.bounds.max.y - o.bounds.min.y;
                            // A body that overlaps a solid after moving is either lifted onto it,
                            // when its bottom started at or above the solid's top within 2 * Eps,
                            // or put back where it was with its velocity zeroed. Unity's solver
                            // instead separates bodies along the contact normal.
                            if (o.bounds.min.y - (t.position.y - prev.y) >= c.bounds.max.y - 2 * Eps)
                            {
                                t.position += new Vector3(0, lift, 0);
                                body.velocity = touched.Contains(c) ? new Vector2(body.velocity.x * 0.9f, 0) : Vector2.zero;
                            }
                            else { t.position = prev; body.velocity = Vector2.zero; }
                            if (!touched.Contains(c)) body.angularVelocity = 0;
                        }
            }
            all = all.Where(c => c).ToArray();
            var touchNow = new HashSet<(Collider2D, Collider2D)>();
            var overNow = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < all.Length; i++)
                for (int j = i + 1; j < all.Length; j++)
                {
                    var (a, b) = (all[i], all[j]);
                    if (a.gameObject == b.gameObject) continue;
                    // Trigger pairs report here even when neither object has a Rigidbody2D,
                    // whereas Unity sends trigger messages only when at least one of them does.
                    if (a.isTrigger || b.isTrigger) { if (Overlap(a, b, 0)) overNow.Add((a, b)); }
                    else if ((a.GetComponent<Rigidbody2D>() != null || b.GetComponent<Rigidbody2D>() != null) && Overlap(a, b, Eps) && !Overlap(a, b, -Eps)) touchNow.Add((a, b));
                }
            foreach (var (a, b) in touchNow)
            {
                // Contacts that end send nothing here: there is no OnCollisionExit2D, which Unity
                // sends when two colliders stop touching.
                var m = touching.Contains((a, b)) ? "OnCollisionStay2D" : "OnCollisionEnter2D";
                if (a && b) a.SendMessage(m, new Collision2D { gameObject = b.gameObject, collider = b });
                if (a && b) b.SendMessage(m, new Collision2D { gameObject = a.gameObject, collider = a });
            }
            foreach (var (a, b) in overNow.Concat(overlapping.Except(overNow)).ToArray())
            {
                var m = !overNow.Contains((a, b)) ? "OnTriggerExit2D" : overlapping.Contains((a, b)) ? "OnTriggerStay2D" : "OnTriggerEnter2D";
                if (a && b) a.SendMessage(m, b);
                if (a && b) b.SendMessage(m, a);
            }
            touching = touchNow;
            overlapping = overNow;
        }

        static bool Overlap(Collider2D a, Collider2D b, float margin)
        {
            if (a is CircleCollider2D ca) return CircleOverlap(ca, b, margin);
            if (b is CircleCollider2D cb) return CircleOverlap(cb, a, margin);
            return BoxOverlap(a.bounds, b.bounds, margin);
        }

        static bool CircleOverlap(CircleCollider2D c, Collider2D other, float margin)
        {
            Vector2 centre = c.bounds.center, near = other is CircleCollider2D o ? (Vector2)o.bounds.center : Closest(other.bounds, centre);
            float r = c.WorldRadius + (other is CircleCollider2D o2 ? o2.WorldRadius : 0);
            return (centre - near).magnitude < r + margin;
        }

        static bool BoxOverlap(Bounds a, Bounds b, float margin) =>
            a.min.x < b.max.x + margin && b.min.x < a.max.x + margin && a.min.y < b.max.y + margin && b.min.y < a.max.y + margin;

        static Vector2 Closest(Bounds b, Vector2 p) => new Vector2(Mathf.Clamp(p.x, b.min.x, b.max.x), Mathf.Clamp(p.y, b.min.y, b.max.y));

        static IEnumerable<Collider2D> InMask(int layerMask) => Object.FindObjectsOfType<Collider2D>().Where(c => (1 << c.gameObject.layer & layerMask) != 0);

        /// <summary>The first collider in the mask met by a box swept from origin along direction.</summary>
        public static RaycastHit2D BoxCast(Vector2 origin, Vector2 size, float angle, Vector2 direction, float distance, int layerMask)
        {
            // The angle argument is ignored and the box stays axis-aligned, unlike Unity, which
            // rotates the cast box by that angle.
            var hit = new RaycastHit2D { distance = float.MaxValue };
            var d = direction.normalized;
            foreach (var c in InMask(layerMask))
            {
                var b = c.bounds;
                float lo = 0, hi = distance;
                bool miss = false;
                for (int axis = 0; axis < 2 && !miss; axis++)
                {
                    float o = axis == 0 ? origin.x : origin.y, v = axis == 0 ? d.x : d.y, h = (axis == 0 ? size.x : size.y) / 2;
                    float min = (axis == 0 ? b.min.x : b.min.y) - h, max = (axis == 0 ? b.max.x : b.max.y) + h;
                    if (Mathf.Abs(v) < 1e-6f) { miss = o <= min || o >= max; continue; }
                    float t1 = (min - o) / v, t2 = (max - o) / v;
                    lo = Mathf.Max(lo, Mathf.Min(t1, t2));
                    hi = Mathf.Min(hi, Mathf.Max(t1, t2));
                    miss = lo > hi;
                }
                if (!miss && lo < hit.distance) hit = new RaycastHit2D { collider = c, distance = lo, point = Closest(b, origin + d * lo) };
            }
            return hit.collider != null ? hit : default;
        }

        /// <summary>Any collider in the mask overlapping the box.</summary>
        public static Collider2D OverlapBox(Vector2 point, Vector2 size, float angle, int layerMask) =>
            InMask(layerMask).FirstOrDefault(c => c is CircleCollider2D cc
                ? (c.bounds.center - (Vector3)Closest(new Bounds(point, size), c.bounds.center)).magnitude < cc.WorldRadius - Eps
                : BoxOverlap(new Bounds(point, size), c.bounds, -Eps));
    }
}
