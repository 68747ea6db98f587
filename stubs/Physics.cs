// Stand-in for Unity's physics: axis-aligned boxes, raycasts, plain rigidbodies and joints, and
// trigger and collision messages. No gravity and no contact solving; not Unity.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum QueryTriggerInteraction
    {
        UseGlobal,
        Ignore,
        Collide
    }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
        public float distance { get; internal set; }
    }

    public class Collision
    {
        public Vector3 impulse { get; internal set; }
    }

    public class Rigidbody : Component
    {
        public bool isKinematic;
        /// <summary>
        /// Step never reads this, so no body falls; in Unity a body with useGravity set is pulled
        /// down on each physics step.
        /// </summary>
        public bool useGravity = true;
        public bool freezeRotation;
        public float drag;
        public float mass = 1f;
        public Vector3 velocity;

        // Pushes away from the point, weaker with distance and not at all past the radius
        public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius)
        {
            Vector3 away = transform.position - explosionPosition;
            float share = 1f - away.magnitude / explosionRadius;
            if (share > 0f)
            {
                velocity += away.normalized * (explosionForce * share * Time.deltaTime / mass);
            }
        }
    }

    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
    }

    // An axis-aligned box of size times the transform's scale
    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        /// <summary>
        /// Only localScale enters the size, so a parent's scale does not grow the box and rotation
        /// never turns it; a Unity BoxCollider uses the world scale and rotates with its transform.
        /// </summary>
        internal Vector3 Min => transform.position + center - Vector3.Scale(size, transform.localScale) / 2f;
        internal Vector3 Max => transform.position + center + Vector3.Scale(size, transform.localScale) / 2f;

        internal bool Overlaps(BoxCollider other)
        {
            Vector3 a = Min, b = Max, c = other.Min, d = other.Max;
            return a.x < d.x && c.x < b.x && a.y < d.y && c.y < b.y && a.z < d.z && c.z < b.z;
        }

        // Distance along the ray to the box, if the ray starts outside it and meets it
        internal bool Hit(Ray ray, out float distance)
        {
            float near = float.NegativeInfinity;
            float far = float.PositiveInfinity;
            float[] origin = { ray.origin.x, ray.origin.y, ray.origin.z };
            float[] dir = { ray.direction.x, ray.direction.y, ray.direction.z };
            float[] min = { Min.x, Min.y, Min.z };
            float[] max = { Max.x, Max.y, Max.z };
            for (int i = 0; i < 3; i++)
            {
                float t1 = (min[i] - origin[i]) / dir[i];
                float t2 = (max[i] - origin[i]) / dir[i];
                near = System.Math.Max(near, System.Math.Min(t1, t2));
                far = System.Math.Min(far, System.Math.Max(t1, t2));
            }
            distance = near;
            return near >= 0f && near <= far;
        }
    }

    public class Joint : Component
    {
        private Rigidbody _connectedBody;
        internal Vector3 Offset;
        internal Quaternion Turn;

        public Rigidbody connectedBody
        {
            get => _connectedBody;
            set
            {
                _connectedBody = value;
                Pin();
            }
        }

        internal virtual void Pin()
        {
        }
    }

    // Keeps its body's pose relative to connectedBody, or to the world, as it was when connected
    public class FixedJoint : Joint
    {
        internal override void Pin()
        {
            Offset = Quaternion.Inverse(Frame) * (transform.position - Origin);
            Turn = Quaternion.Inverse(Frame) * transform.rotation;
        }

        internal Vector3 Origin => connectedBody ? connectedBody.transform.position : Vector3.zero;
        internal Quaternion Frame => connectedBody ? connectedBody.transform.rotation : Quaternion.identity;
    }

    // Its connected body follows this transform at the offset it had when connected
    public class SpringJoint : Joint
    {
        internal override void Pin()
        {
            if (connectedBody)
            {
                Offset = connectedBody.transform.position - transform.position;
            }
        }
    }

    public static class Physics
    {
        internal static readonly HashSet<(BoxCollider, BoxCollider)> Touching = new HashSet<(BoxCollider, BoxCollider)>();

        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance, int layerMask, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            var hits = new List<RaycastHit>();
            foreach (BoxCollider box in Boxes())
            {
                bool skipped = box.isTrigger && queryTriggerInteraction == QueryTriggerInteraction.Ignore;
                if (!skipped && (layerMask & 1 << box.gameObject.layer) != 0 && box.Hit(ray, out float distance) && distance <= maxDistance)
                {
                    hits.Add(new RaycastHit { collider = box, distance = distance });
                }
            }
            return hits.ToArray();
        }

        public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo)
        {
            // The mask ~0 takes in every layer, layer 2 as well, which Unity's default Linecast
            // mask leaves out.
            RaycastHit[] hits = RaycastAll(new Ray(start, end - start), Vector3.Distance(start, end), ~0);
            hitInfo = hits.OrderBy(h => h.distance).FirstOrDefault();
            return hits.Length > 0;
        }

        private static List<BoxCollider> Boxes()
        {
            return Object.FindObjectsOfType<BoxCollider>().Where(b => b.enabled).ToList();
        }

        // Joints and velocities move the bodies, then the boxes that start or stop overlapping are told
        internal static void Step()
        {
            SpringJoint[] springs = Object.FindObjectsOfType<SpringJoint>();
            foreach (Rigidbody body in Object.FindObjectsOfType<Rigidbody>().Where(b => !b.isKinematic))
            {
                Transform t = body.transform;
                Vector3 before = t.position;
                FixedJoint fix = body.GetComponent<FixedJoint>();
                SpringJoint spring = springs.FirstOrDefault(s => s.connectedBody == body);
                if (fix != null)
                {
                    t.position = fix.Origin + fix.Frame * fix.Offset;
                    t.rotation = fix.Frame * fix.Turn;
                }
                else if (spring != null)
                {
                    t.position = spring.transform.position + spring.Offset;
                    body.velocity = (t.position - before) / Time.deltaTime;
                }
                else
                {
                    t.position += body.velocity * Time.deltaTime;
                    body.velocity *= System.Math.Max(0f, 1f - body.drag * Time.deltaTime);
                }
            }

            List<BoxCollider> boxes = Boxes();
            var now = new HashSet<(BoxCollider, BoxCollider)>();
            for (int i = 0; i < boxes.Count; i++)
            {
                for (int j = i + 1; j < boxes.Count; j++)
                {
                    BoxCollider a = boxes[i], b = boxes[j];
                    bool bodied = a.gameObject.GetComponentInParent<Rigidbody>() != null || b.gameObject.GetComponentInParent<Rigidbody>() != null;
                    if (bodied && a.Overlaps(b) && now.Add((a, b)) && !Touching.Contains((a, b)))
                    {
                        Enter(a, b);
                    }
                }
            }
            foreach ((BoxCollider a, BoxCollider b) in Touching.Where(p => !now.Contains(p) && boxes.Contains(p.Item1) && boxes.Contains(p.Item2)))
            {
                // Solid pairs that part get no OnCollisionExit here, and no pair ever gets a Stay
                // message; Unity sends OnCollisionExit and the Stay messages too.
                if (a.isTrigger || b.isTrigger)
                {
                    Host.Send(a.gameObject, "OnTriggerExit", b);
                    Host.Send(b.gameObject, "OnTriggerExit", a);
                }
            }
            Touching.Clear();
            Touching.UnionWith(now);
        }

        private static void Enter(BoxCollider a, BoxCollider b)
        {
            if (a.isTrigger || b.isTrigger)
            {
                Host.Send(a.gameObject, "OnTriggerEnter", b);
                Host.Send(b.gameObject, "OnTriggerEnter", a);
                return;
            }
            Rigidbody ra = a.gameObject.GetComponentInParent<Rigidbody>();
            Rigidbody rb = b.gameObject.GetComponentInParent<Rigidbody>();
            Vector3 relative = (ra ? ra.velocity : Vector3.zero) - (rb ? rb.velocity : Vector3.zero);
            // A missing or kinematic body counts as immovable
            bool aMoves = ra && !ra.isKinematic;
            bool bMoves = rb && !rb.isKinematic;
            float mass = aMoves && bMoves ? ra.mass * rb.mass / (ra.mass + rb.mass) : aMoves ? ra.mass : bMoves ? rb.mass : 0f;
            Host.Send(a.gameObject, "OnCollisionEnter", new Collision { impulse = relative * mass });
            Host.Send(b.gameObject, "OnCollisionEnter", new Collision { impulse = -relative * mass });
        }
    }
}
