// Stand-in for Unity's 2D physics (Rigidbody2D, Collider2D, BoxCollider2D, PolygonCollider2D,
// Collision2D, ContactPoint2D, ContactFilter2D, RigidbodyType2D, RigidbodyConstraints2D,
// ForceMode2D, Physics2D). A plain model: every active, enabled collider is the axis-aligned box
// around its world shape (a rotated box or a polygon counts as its bounding box). Dynamic bodies
// take gravity and forces, move one axis at a time (y, then x), are pushed out of static
// colliders, bounce off them and lose speed to friction, and fall asleep after resting.
// Touching and overlap queries answer from the last step; a new contact sends OnCollisionEnter2D.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum RigidbodyType2D { Dynamic = 0, Static = 2 }

    [Flags]
    public enum RigidbodyConstraints2D
    {
        None = 0,
        FreezePositionX = 1,
        FreezePositionY = 2,
        FreezeRotation = 4,
        FreezeAll = 7
    }

    public enum ForceMode2D { Force = 0, Impulse = 1 }

    /// <summary>The default filter (the only one the scripts build) leaves out trigger colliders.</summary>
    public struct ContactFilter2D { }

    public struct ContactPoint2D
    {
        public Vector2 point { get; internal set; }
        /// <summary>Points from collider toward otherCollider.</summary>
        public Vector2 normal { get; internal set; }
        public Collider2D collider { get; internal set; }
        public Collider2D otherCollider { get; internal set; }
        public Vector2 relativeVelocity { get; internal set; }
    }

    /// <summary>What OnCollisionEnter2D receives: collider is the other object's, otherCollider this one's.</summary>
    public class Collision2D
    {
        internal ContactPoint2D[] Contacts;
        public Collider2D collider { get; internal set; }
        public Collider2D otherCollider { get; internal set; }
        public Rigidbody2D rigidbody { get; internal set; }
        public Rigidbody2D otherRigidbody { get; internal set; }
        public Vector2 relativeVelocity { get; internal set; }
        public ContactPoint2D[] contacts => (ContactPoint2D[])Contacts.Clone();
    }

    public class Rigidbody2D : Component
    {
        private Vector2 _velocity;
        private float _angularVelocity;
        private float _mass = 1;
        private Vector2 _force;
        private bool _sleeping;
        private float _slowTime;
        private Vector2 _lastPosition;
        private int _lastStep = -1;
        private RigidbodyType2D _bodyType;

        /// <summary>Velocity after forces and before contacts in the last step (for relativeVelocity).</summary>
        internal Vector2 ImpactVelocity;

        public float gravityScale { get; set; } = 1;
        /// <summary>Linear damping: each step velocity is divided by 1 + step * drag.</summary>
        public float drag { get; set; }
        public float angularDrag { get; set; } = 0.05f;
        public bool simulated { get; set; } = true;
        public RigidbodyConstraints2D constraints { get; set; }

        public RigidbodyType2D bodyType
        {
            get => _bodyType;
            set { _bodyType = value; WakeUp(); }
        }

        public float mass
        {
            get => _mass;
            set => _mass = Mathf.Max(value, 0.0001f);
        }

        public Vector2 velocity
        {
            get => _velocity;
            set
            {
                _velocity = value;
                if (value.sqrMagnitude > 0) WakeUp();
            }
        }

        /// <summary>Degrees per second about z.</summary>
        public float angularVelocity
        {
            get => _angularVelocity;
            set
            {
                _angularVelocity = value;
                if (value != 0) WakeUp();
            }
        }

        public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force)
        {
            if (_bodyType != RigidbodyType2D.Dynamic) return;
            if (mode == ForceMode2D.Impulse) _velocity += force / _mass;
            else _force += force;
            WakeUp();
        }

        public void Sleep()
        {
            _sleeping = true;
            _velocity = Vector2.zero;
            _angularVelocity = 0;
            _force = Vector2.zero;
        }

        public void WakeUp()
        {
            _sleeping = false;
            _slowTime = 0;
        }

        public bool IsSleeping() => _sleeping;

        public bool IsTouchingLayers(int layerMask = Physics2D.AllLayers) =>
            Physics2D.Attached(this).Any(c => c.IsTouchingLayers(layerMask));

        /// <summary>One step for this body; statics are the colliders it cannot move.</summary>
        internal void Step(float dt, List<Collider2D> own, List<Collider2D> statics)
        {
            Vector2 start = transform.position;
            // Moved by a script, or back after being inactive: a body wakes as in Unity.
            // A collider it touched going away wakes it too.
            if (_lastStep != Physics2D.StepCount - 1 || start != _lastPosition || own.Any(Physics2D.LostContact)) WakeUp();
            _lastStep = Physics2D.StepCount;

            if (_bodyType == RigidbodyType2D.Static || _sleeping)
            {
                ImpactVelocity = Vector2.zero;
                _lastPosition = start;
                return;
            }

            var v = _velocity;
            if (_bodyType == RigidbodyType2D.Dynamic)
            {
                v += (Physics2D.gravity * gravityScale + _force / _mass) * dt;
                v *= 1f / (1f + dt * drag);
                _angularVelocity *= 1f / (1f + dt * angularDrag);
            }
            _force = Vector2.zero;
            if ((constraints & RigidbodyConstraints2D.FreezePositionX) != 0) v.x = 0;
            if ((constraints & RigidbodyConstraints2D.FreezePositionY) != 0) v.y = 0;
            if ((constraints & RigidbodyConstraints2D.FreezeRotation) != 0) _angularVelocity = 0;
            ImpactVelocity = v;

            if (_angularVelocity != 0)
                transform.rotation = Quaternion.Euler(0, 0, transform.eulerAngles.z + _angularVelocity * dt);

            var solid = own.Where(c => !c.isTrigger).ToList();
            for (int axis = 1; axis >= 0; axis--)
            {
                float move = v[axis] * dt;
                if (move == 0) continue;
                var before = solid.Select(c => Physics2D.Box(c)).ToList();
                Shift(axis, move);
                if (_bodyType != RigidbodyType2D.Dynamic) continue;
                for (int i = 0; i < solid.Count; i++)
                {
                    foreach (var s in statics)
                    {
                        var a = Physics2D.Box(solid[i]);
                        var b = Physics2D.Box(s);
                        if (Physics2D.Penetration(a, b, 0) <= Physics2D.Slop || Physics2D.Penetration(a, b, 1) <= Physics2D.Slop)
                            continue;
                        int pushAxis = axis;
                        // Already inside before this move: leave by the shallower side.
                        if (Physics2D.Penetration(before[i], b, axis) > Physics2D.Slop)
                            pushAxis = Physics2D.Penetration(a, b, 0) < Physics2D.Penetration(a, b, 1) ? 0 : 1;
                        float dir = pushAxis == axis
                            ? -Mathf.Sign(move)
                            : Mathf.Sign(a.center[pushAxis] - b.center[pushAxis]);
                        Shift(pushAxis, dir * Physics2D.Penetration(a, b, pushAxis));
                        v = Respond(v, pushAxis, dir);
                    }
                }
            }

            _velocity = v;
            if (v.magnitude < Physics2D.SleepSpeed && Mathf.Abs(_angularVelocity) < Physics2D.SleepAngularSpeed)
            {
                _slowTime += dt;
                if (_slowTime >= Physics2D.TimeToSleep) Sleep();
            }
            else
            {
                _slowTime = 0;
            }
            _lastPosition = transform.position;
        }

        private void Shift(int axis, float amount)
        {
            var p = transform.position;
            p[axis] += amount;
            transform.position = p;
        }

        /// <summary>Bounce on the contact normal (axis, dir) and friction along the other axis.</summary>
        private static Vector2 Respond(Vector2 v, int axis, float dir)
        {
            float vn = v[axis] * dir;
            if (vn >= 0) return v;
            float e = -vn >= Physics2D.BounceThreshold ? Physics2D.Bounciness : 0;
            float dvn = -vn * (1 + e);
            v[axis] += dir * dvn;
            int other = 1 - axis;
            float vt = v[other];
            float loss = Physics2D.Friction * dvn;
            v[other] = Mathf.Abs(vt) <= loss ? 0 : vt - Mathf.Sign(vt) * loss;
            return v;
        }
    }

    public class Collider2D : Behaviour
    {
        public Vector2 offset { get; set; }
        public bool isTrigger { get; set; }

        /// <summary>The nearest Rigidbody2D on this object or a parent.</summary>
        public Rigidbody2D attachedRigidbody => gameObject.GetComponentInParent<Rigidbody2D>(true);

        /// <summary>World bounds; empty for a disabled or inactive collider, as in Unity.</summary>
        public Bounds bounds
        {
            get
            {
                if (!isActiveAndEnabled) return default;
                var b = Physics2D.Box(this);
                b.center = new Vector3(b.center.x, b.center.y, transform.position.z);
                return b;
            }
        }

        /// <summary>Outline in local space, before the transform.</summary>
        internal virtual IEnumerable<Vector2> LocalOutline() => new[] { offset };

        public bool IsTouchingLayers(int layerMask = Physics2D.AllLayers) =>
            Physics2D.Partners(this).Any(c => Physics2D.InMask(c, layerMask));

        /// <summary>Fills results with the colliders (triggers left out) overlapping this one now; returns the count.</summary>
        public int OverlapCollider(ContactFilter2D contactFilter, Collider2D[] results)
        {
            if (!Physics2D.Live(this)) return 0;
            var box = Physics2D.Box(this);
            int count = 0;
            foreach (var c in Physics2D.LiveColliders())
            {
                if (count >= results.Length) break;
                if (c == this || c.isTrigger || !Physics2D.Overlaps(box, Physics2D.Box(c))) continue;
                results[count++] = c;
            }
            return count;
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = Vector2.one;

        internal override IEnumerable<Vector2> LocalOutline()
        {
            var h = size * 0.5f;
            return new[]
            {
                offset + new Vector2(-h.x, -h.y), offset + new Vector2(h.x, -h.y),
                offset + new Vector2(h.x, h.y), offset + new Vector2(-h.x, h.y)
            };
        }
    }

    public class PolygonCollider2D : Collider2D
    {
        private Vector2[] _points =
        {
            new Vector2(-0.5f, -0.5f), new Vector2(0.5f, -0.5f), new Vector2(0.5f, 0.5f), new Vector2(-0.5f, 0.5f)
        };

        internal override IEnumerable<Vector2> LocalOutline() => _points.Select(p => p + offset);
    }

    public static class Physics2D
    {
        public const int AllLayers = -1;
        public const int DefaultRaycastLayers = ~(1 << 2);

        /// <summary>Restitution for impacts at BounceThreshold or faster; slower ones do not bounce.</summary>
        internal const float Bounciness = 0.3f;
        internal const float BounceThreshold = 1f;
        /// <summary>Coulomb friction: tangential speed lost is this times the normal speed change.</summary>
        internal const float Friction = 0.4f;
        internal const float SleepSpeed = 0.01f;
        internal const float SleepAngularSpeed = 2f;
        internal const float TimeToSleep = 0.5f;
        /// <summary>Colliders this close (or overlapping) count as touching.</summary>
        internal const float TouchDistance = 0.01f;
        /// <summary>Overlap smaller than this is not pushed out.</summary>
        internal const float Slop = 0.0001f;

        internal static int StepCount;

        private static Dictionary<Collider2D, List<Collider2D>> _touching =
            new Dictionary<Collider2D, List<Collider2D>>(ReferenceEqualityComparer.Instance);
        private static HashSet<(Collider2D, Collider2D)> _solidPairs = new HashSet<(Collider2D, Collider2D)>();

        public static Vector2 gravity { get; set; } = new Vector2(0, -9.81f);

        /// <summary>Advances every simulated body by step seconds; the frame loop calls it once per fixed step.</summary>
        public static bool Simulate(float step)
        {
            if (step <= 0) return false;
            var colliders = LiveColliders();
            var owners = colliders.ToDictionary(c => c, c => c.attachedRigidbody, ReferenceEqualityComparer.Instance);
            var statics = colliders.Where(c => !c.isTrigger &&
                (owners[c] == null || owners[c].bodyType != RigidbodyType2D.Dynamic)).ToList();

            foreach (var body in Object.FindObjectsOfType<Rigidbody2D>().Where(b => b.simulated))
            {
                var own = colliders.Where(c => ReferenceEquals(owners[c], body)).ToList();
                body.Step(step, own, statics);
            }
            StepCount++;

            // Contacts: each collider of a dynamic body against every collider not on that body.
            var touching = new Dictionary<Collider2D, List<Collider2D>>(ReferenceEqualityComparer.Instance);
            var pairs = new HashSet<(Collider2D, Collider2D)>();
            var entered = new List<(Collider2D a, Collider2D b)>();
            foreach (var a in colliders.Where(c => owners[c] != null && owners[c].bodyType == RigidbodyType2D.Dynamic))
            {
                var boxA = Box(a);
                foreach (var b in colliders)
                {
                    if (ReferenceEquals(owners[b], owners[a]) || pairs.Contains((b, a))) continue;
                    bool trigger = a.isTrigger || b.isTrigger;
                    float gap = Gap(boxA, Box(b));
                    if (gap > (trigger ? 0 : TouchDistance)) continue;
                    pairs.Add((a, b));
                    Add(touching, a, b);
                    Add(touching, b, a);
                    if (!trigger && !_solidPairs.Contains((a, b)) && !_solidPairs.Contains((b, a))) entered.Add((a, b));
                }
            }
            _touching = touching;
            _solidPairs = new HashSet<(Collider2D, Collider2D)>(pairs.Where(p => !p.Item1.isTrigger && !p.Item2.isTrigger));

            foreach (var (a, b) in entered)
            {
                Deliver(a, b, owners[a], owners[b]);
                Deliver(b, a, owners[b], owners[a]);
            }
            return true;
        }

        /// <summary>The first collider on a layer in layerMask whose box meets the rectangle between the two corners.</summary>
        public static Collider2D OverlapArea(Vector2 pointA, Vector2 pointB, int layerMask = DefaultRaycastLayers)
        {
            var lo = new Vector2(Mathf.Min(pointA.x, pointB.x), Mathf.Min(pointA.y, pointB.y));
            var hi = new Vector2(Mathf.Max(pointA.x, pointB.x), Mathf.Max(pointA.y, pointB.y));
            var area = new Bounds((lo + hi) * 0.5f, hi - lo);
            return LiveColliders().FirstOrDefault(c => InMask(c, layerMask) && Overlaps(area, Box(c)));
        }

        /// <summary>The first collider on a layer in layerMask whose box comes within radius of point.</summary>
        public static Collider2D OverlapCircle(Vector2 point, float radius, int layerMask = DefaultRaycastLayers)
        {
            return LiveColliders().FirstOrDefault(c =>
            {
                if (!InMask(c, layerMask)) return false;
                var b = Box(c);
                float dx = Mathf.Max(b.min.x - point.x, 0, point.x - b.max.x);
                float dy = Mathf.Max(b.min.y - point.y, 0, point.y - b.max.y);
                return dx * dx + dy * dy <= radius * radius;
            });
        }

        internal static List<Collider2D> LiveColliders() =>
            Object.FindObjectsOfType<Collider2D>().Where(Live).ToList();

        internal static bool Live(Collider2D c)
        {
            if (c == null || !c.isActiveAndEnabled) return false;
            var body = c.attachedRigidbody;
            return body == null || body.simulated;
        }

        internal static IEnumerable<Collider2D> Attached(Rigidbody2D body) =>
            body.gameObject.GetComponentsInChildren<Collider2D>().Where(c => ReferenceEquals(c.attachedRigidbody, body));

        internal static IEnumerable<Collider2D> Partners(Collider2D c) =>
            Live(c) && _touching.TryGetValue(c, out var list) ? list.Where(Live) : Enumerable.Empty<Collider2D>();

        internal static bool LostContact(Collider2D c) => _touching.TryGetValue(c, out var list) && !list.All(Live);

        internal static bool InMask(Collider2D c, int layerMask) => (layerMask & (1 << c.gameObject.layer)) != 0;

        /// <summary>Axis-aligned box around the collider's outline in world space.</summary>
        internal static Bounds Box(Collider2D c)
        {
            var t = c.transform;
            float minX = float.MaxValue, minY = float.MaxValue, maxX = float.MinValue, maxY = float.MinValue;
            foreach (var p in c.LocalOutline())
            {
                var w = t.TransformPoint(p);
                minX = Mathf.Min(minX, w.x);
                minY = Mathf.Min(minY, w.y);
                maxX = Mathf.Max(maxX, w.x);
                maxY = Mathf.Max(maxY, w.y);
            }
            return new Bounds(new Vector3((minX + maxX) * 0.5f, (minY + maxY) * 0.5f), new Vector3(maxX - minX, maxY - minY));
        }

        /// <summary>Depth of overlap along one axis (negative: the gap between them).</summary>
        internal static float Penetration(Bounds a, Bounds b, int axis) =>
            Mathf.Min(a.max[axis], b.max[axis]) - Mathf.Max(a.min[axis], b.min[axis]);

        /// <summary>Largest separation on either axis; zero or less means the boxes meet.</summary>
        private static float Gap(Bounds a, Bounds b) => Mathf.Max(-Penetration(a, b, 0), -Penetration(a, b, 1));

        internal static bool Overlaps(Bounds a, Bounds b) => Gap(a, b) <= 0;

        private static void Add(Dictionary<Collider2D, List<Collider2D>> map, Collider2D key, Collider2D value)
        {
            if (!map.TryGetValue(key, out var list)) map[key] = list = new List<Collider2D>();
            list.Add(value);
        }

        /// <summary>Sends OnCollisionEnter2D to own's object (and its body's), describing other.</summary>
        private static void Deliver(Collider2D own, Collider2D other, Rigidbody2D ownBody, Rigidbody2D otherBody)
        {
            if (!Live(own) || !Live(other)) return;
            Bounds a = Box(own), b = Box(other);
            int axis = -Penetration(a, b, 0) > -Penetration(a, b, 1) ? 0 : 1;
            var normal = Vector2.zero;
            normal[axis] = a.center[axis] >= b.center[axis] ? 1 : -1;
            var point = new Vector2(
                (Mathf.Max(a.min.x, b.min.x) + Mathf.Min(a.max.x, b.max.x)) * 0.5f,
                (Mathf.Max(a.min.y, b.min.y) + Mathf.Min(a.max.y, b.max.y)) * 0.5f);
            var relative = (otherBody == null ? Vector2.zero : otherBody.ImpactVelocity) -
                           (ownBody == null ? Vector2.zero : ownBody.ImpactVelocity);
            var collision = new Collision2D
            {
                collider = other,
                otherCollider = own,
                rigidbody = otherBody,
                otherRigidbody = ownBody,
                relativeVelocity = relative,
                Contacts = new[]
                {
                    new ContactPoint2D { point = point, normal = normal, collider = other, otherCollider = own, relativeVelocity = relative }
                }
            };
            own.gameObject.SendMessage("OnCollisionEnter2D", collision, SendMessageOptions.DontRequireReceiver);
            if (ownBody != null && ownBody.gameObject != own.gameObject)
                ownBody.gameObject.SendMessage("OnCollisionEnter2D", collision, SendMessageOptions.DontRequireReceiver);
        }
    }
}
