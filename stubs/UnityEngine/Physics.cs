// Stand-in for the Unity engine (not the real one): box colliders, rigidbodies and the physics
// step: awake bodies move, are pushed out of static boxes, and trigger messages are sent.
using System.Collections.Generic;

namespace UnityEngine
{
    // An axis-aligned box on its GameObject's layer.
    public class Collider : Component
    {
        public Vector3 center = Vector3.zero;
        public Vector3 size = new Vector3(1, 1, 1);
        public bool isTrigger;

        internal Vector3 Min
        {
            get { return transform.position + center - size * 0.5f; }
        }

        internal Vector3 Max
        {
            get { return transform.position + center + size * 0.5f; }
        }
    }

    public class Rigidbody : Component
    {
        private Vector3 linearVelocity;
        public Vector3 angularVelocity;
        public float mass = 1;
        // Slows the body each step by drag * deltaTime of its velocity, as the engine does.
        public float drag;
        internal Vector3 force;
        internal bool sleeping;

        // Setting a velocity other than zero wakes the body.
        public Vector3 velocity
        {
            get { return linearVelocity; }
            set
            {
                linearVelocity = value;
                if (value != Vector3.zero)
                {
                    sleeping = false;
                }
            }
        }

        // A force over the frame: it changes the velocity by force / mass * deltaTime.
        public void AddForce(Vector3 force)
        {
            this.force += force;
            if (force != Vector3.zero)
            {
                sleeping = false;
            }
        }

        public void Sleep()
        {
            sleeping = true;
            linearVelocity = Vector3.zero;
            angularVelocity = Vector3.zero;
        }

        public void WakeUp()
        {
            sleeping = false;
        }

        public bool IsSleeping()
        {
            return sleeping;
        }
    }

    public static class Physics
    {
        public static Vector3 gravity = new Vector3(0, -9.81f, 0);

        private static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        internal static void Clear()
        {
            touching = new HashSet<(Collider, Collider)>();
        }

        private static List<Collider> Colliders()
        {
            List<Collider> list = new List<Collider>();
            foreach (GameObject go in Engine.objects)
            {
                if (go.activeInHierarchy)
                {
                    Collider c = go.collider;
                    if (c != null)
                    {
                        list.Add(c);
                    }
                }
            }
            return list;
        }

        internal static void Step(float dt)
        {
            if (dt <= 0)
            {
                return;
            }
            List<Collider> colliders = Colliders();
            foreach (GameObject go in Engine.objects.ToArray())
            {
                Rigidbody body = go.rigidbody;
                // A body sleeps here only after Sleep() and wakes only through WakeUp, a non-zero
                // velocity or a non-zero force. Unity also puts a resting body to sleep by itself,
                // but in this stub a body left alone keeps taking gravity and push-outs every
                // step.
                if (body == null || !go.activeInHierarchy || body.sleeping)
                {
                    continue;
                }
                Vector3 v = body.velocity + body.force * (dt / body.mass) + gravity * dt;
                v *= Mathf.Max(0, 1 - body.drag * dt);
                body.force = Vector3.zero;
                Transform t = go.transform;
                t.position += v * dt;
                if (body.angularVelocity != Vector3.zero)
                {
                    t.eulerAngles += body.angularVelocity * (dt * 180 / Mathf.PI);
                }
                Collider own = go.collider;
                // Only a moving box is pushed out, only against boxes with no rigidbody, and only
                // along x or y. Unity also resolves collisions between two rigidbodies and along
                // z.
                if (own != null && !own.isTrigger)
                {
                    foreach (Collider other in colliders)
                    {
                        if (other.isTrigger || other.rigidbody != null || other.gameObject == go)
                        {
                            continue;
                        }
                        v = PushOut(own, other, v);
                    }
                }
                body.velocity = v;
            }
            SendTriggers(Colliders());
        }

        // Moves the body's box out of a static box along the shallower axis (x or y) and stops
        // its velocity into the box.
        private static Vector3 PushOut(Collider body, Collider box, Vector3 v)
        {
            Vector3 aMin = body.Min, aMax = body.Max, bMin = box.Min, bMax = box.Max;
            float ox = Mathf.Min(aMax.x, bMax.x) - Mathf.Max(aMin.x, bMin.x);
            float oy = Mathf.Min(aMax.y, bMax.y) - Mathf.Max(aMin.y, bMin.y);
            float oz = Mathf.Min(aMax.z, bMax.z) - Mathf.Max(aMin.z, bMin.z);
            if (ox <= 0.0001f || oy <= 0.0001f || oz <= 0)
            {
                return v;
            }
            Transform t = body.transform;
            if (ox < oy)
            {
                float side = aMin.x + aMax.x < bMin.x + bMax.x ? -1 : 1;
                t.position += new Vector3(side * ox, 0, 0);
                if (v.x * side < 0)
                {
                    v.x = 0;
                }
            }
            else
            {
                float side = aMin.y + aMax.y < bMin.y + bMax.y ? -1 : 1;
                t.position += new Vector3(0, side * oy, 0);
                if (v.y * side < 0)
                {
                    v.y = 0;
                }
            }
            return v;
        }

        private static bool Overlaps(Collider a, Collider b)
        {
            Vector3 aMin = a.Min, aMax = a.Max, bMin = b.Min, bMax = b.Max;
            return aMin.x < bMax.x && bMin.x < aMax.x && aMin.y < bMax.y && bMin.y < aMax.y && aMin.z < bMax.z && bMin.z < aMax.z;
        }

        // A body's box that starts or stops overlapping a trigger sends OnTriggerEnter or
        // OnTriggerExit to both sides.
        private static void SendTriggers(List<Collider> colliders)
        {
            HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
            List<(Collider, Collider)> entered = new List<(Collider, Collider)>();
            foreach (Collider a in colliders)
            {
                if (a.rigidbody == null)
                {
                    continue;
                }
                foreach (Collider b in colliders)
                {
                    if (b.gameObject == a.gameObject || !(a.isTrigger || b.isTrigger))
                    {
                        continue;
                    }
                    if (b.rigidbody != null && a.GetHashCode() > b.GetHashCode())
                    {
                        continue;
                    }
                    if (Overlaps(a, b))
                    {
                        now.Add((a, b));
                        if (!touching.Contains((a, b)))
                        {
                            entered.Add((a, b));
                        }
                    }
                }
            }
            foreach ((Collider a, Collider b) in touching)
            {
                if (!now.Contains((a, b)) && a.gameObject.activeInHierarchy && b.gameObject.activeInHierarchy)
                {
                    Engine.Send(a.gameObject, "OnTriggerExit", b, true);
                    Engine.Send(b.gameObject, "OnTriggerExit", a, true);
                }
            }
            touching = now;
            foreach ((Collider a, Collider b) in entered)
            {
                Engine.Send(a.gameObject, "OnTriggerEnter", b, true);
                Engine.Send(b.gameObject, "OnTriggerEnter", a, true);
            }
        }

        // The nearest box of the mask's layers along the ray, triggers included; a box that holds
        // the ray's origin is passed over.
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance, int layerMask)
        {
            hitInfo = new RaycastHit();
            float best = float.MaxValue;
            foreach (Collider c in Colliders())
            {
                if ((layerMask & (1 << c.gameObject.layer)) == 0)
                {
                    continue;
                }
                float t;
                if (Intersect(ray, c.Min, c.Max, out t) && t <= distance && t < best)
                {
                    best = t;
                    // In this stub only collider and point are filled, where Unity's Raycast also
                    // sets the hit's distance and normal.
                    hitInfo.collider = c;
                    hitInfo.point = ray.GetPoint(t);
                }
            }
            return best < float.MaxValue;
        }

        private static bool Intersect(Ray ray, Vector3 min, Vector3 max, out float entry)
        {
            float near = float.MinValue, far = float.MaxValue;
            bool inside = true;
            float[] o = { ray.origin.x, ray.origin.y, ray.origin.z };
            float[] d = { ray.direction.x, ray.direction.y, ray.direction.z };
            float[] lo = { min.x, min.y, min.z };
            float[] hi = { max.x, max.y, max.z };
            entry = 0;
            for (int i = 0; i < 3; i++)
            {
                if (o[i] <= lo[i] || o[i] >= hi[i])
                {
                    inside = false;
                }
                if (Mathf.Abs(d[i]) < 1e-7f)
                {
                    if (o[i] < lo[i] || o[i] > hi[i])
                    {
                        return false;
                    }
                    continue;
                }
                float t1 = (lo[i] - o[i]) / d[i];
                float t2 = (hi[i] - o[i]) / d[i];
                near = Mathf.Max(near, Mathf.Min(t1, t2));
                far = Mathf.Min(far, Mathf.Max(t1, t2));
            }
            if (inside || near > far || far < 0)
            {
                return false;
            }
            entry = Mathf.Max(near, 0);
            return true;
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask)
        {
            List<Collider> found = new List<Collider>();
            foreach (Collider c in Colliders())
            {
                if ((layerMask & (1 << c.gameObject.layer)) == 0)
                {
                    continue;
                }
                Vector3 min = c.Min, max = c.Max;
                Vector3 nearest = new Vector3(Mathf.Clamp(position.x, min.x, max.x), Mathf.Clamp(position.y, min.y, max.y), Mathf.Clamp(position.z, min.z, max.z));
                if ((nearest - position).sqrMagnitude <= radius * radius)
                {
                    found.Add(c);
                }
            }
            return found.ToArray();
        }
    }
}
