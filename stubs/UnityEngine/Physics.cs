// Stand-in for the Unity engine (UnityEngine): physics. Colliders count as spheres; rigidbodies slide on
// the ground and stop within half a second; trigger and collision messages go out when colliders start to overlap.
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }

    // Stand-in components of one type ever made, read back as those of active objects in the scene.
    internal static class Registry<T> where T : Component
    {
        static readonly List<T> made = new List<T>();
        internal static void Add(T c) => made.Add(c);
        internal static List<T> Active()
        {
            made.RemoveAll(c => c == null);
            return made.FindAll(c => c.gameObject != null && c.gameObject.activeInHierarchy);
        }
    }

    public abstract class Collider : Behaviour
    {
        protected Collider() => Registry<Collider>.Add(this);
        public bool isTrigger;
        public Vector3 center;

        // Radius of the collider's own shape before scaling.
        internal abstract float LocalRadius { get; }

        internal float Radius
        {
            get { Vector3 s = transform.lossyScale; return LocalRadius * Mathf.Max(Mathf.Abs(s.x), Mathf.Max(Mathf.Abs(s.y), Mathf.Abs(s.z))); }
        }

        internal Vector3 Center => transform.TransformPoint(center);

        internal Rigidbody Body => GetComponentInParent<Rigidbody>();

        // Unity reports the rigidbody's transform when there is one, else the collider's own.
        internal Transform HitTransform { get { Rigidbody b = Body; return b != null ? b.transform : transform; } }
    }

    public class BoxCollider : Collider
    {
        public Vector3 size = Vector3.one;
        internal override float LocalRadius => Mathf.Max(Mathf.Abs(size.x), Mathf.Max(Mathf.Abs(size.y), Mathf.Abs(size.z))) / 2f;
    }

    public class SphereCollider : Collider
    {
        public float radius = 0.5f;
        internal override float LocalRadius => radius;
    }

    public class CapsuleCollider : Collider
    {
        public float radius = 0.5f, height = 2f;
        internal override float LocalRadius => Mathf.Max(radius, height / 2f);
    }

    public class CharacterController : Collider
    {
        public float radius = 0.5f, height = 2f;
        internal override float LocalRadius => Mathf.Max(radius, height / 2f);
    }

    public class Rigidbody : Component
    {
        const float StopTime = 0.5f;
        public Rigidbody() => Registry<Rigidbody>.Add(this);
        public bool isKinematic;
        public float mass = 1f;
        Vector3 v;
        float brake; // deceleration that stops the current slide within StopTime

        // Bodies stay on the ground: vertical speed is absorbed, horizontal speed slides and brakes.
        public Vector3 velocity
        {
            get => v;
            set { v = new Vector3(value.x, 0f, value.z); brake = v.magnitude / StopTime; }
        }

        public Vector3 position
        {
            get => transform.position;
            set => transform.position = value;
        }

        public void MovePosition(Vector3 p) => transform.position = p;
        public void MoveRotation(Quaternion q) => transform.rotation = q;

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            float dt = Time.fixedDeltaTime;
            velocity = v + (mode == ForceMode.Impulse ? force / mass : mode == ForceMode.VelocityChange ? force
                : mode == ForceMode.Force ? force * dt / mass : force * dt);
        }

        internal void Step(float dt)
        {
            if (v == Vector3.zero) return;
            transform.position += v * dt;
            v = Vector3.MoveTowards(v, Vector3.zero, brake * dt);
        }
    }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
        public float distance { get; internal set; }
        public Transform transform => collider != null ? collider.HitTransform : null;
    }

    public class Collision
    {
        public Collider collider { get; internal set; }
        public Transform transform => collider.HitTransform;
        public GameObject gameObject => transform.gameObject;
    }

    public static class Physics
    {
        static HashSet<long> touching = new HashSet<long>();

        [ModuleInitializer]
        internal static void Register() => UnityStandIn.Host.PhysicsStep += Step;

        static List<Collider> LiveColliders()
        {
            List<Collider> list = Registry<Collider>.Active();
            list.RemoveAll(c => !c.enabled);
            return list;
        }

        /// <summary>Colliders within radius of the segment origin..origin+direction*maxDistance, nearest first.</summary>
        public static int SphereCastNonAlloc(Vector3 origin, float radius, Vector3 direction, RaycastHit[] results, float maxDistance, int layerMask)
        {
            Vector3 d = direction.normalized;
            var hits = new List<(RaycastHit hit, float centreDist)>();
            foreach (Collider c in LiveColliders())
            {
                if ((layerMask & (1 << c.gameObject.layer)) == 0) continue;
                Vector3 p = c.Center - origin;
                float reach = radius + c.Radius, along = Mathf.Clamp(Vector3.Dot(p, d), 0f, maxDistance);
                if ((p - d * along).sqrMagnitude > reach * reach) continue;
                // Distance swept until first contact: zero when touching at the start.
                float t = 0f;
                if (p.sqrMagnitude > reach * reach)
                {
                    float b = Vector3.Dot(p, d), side = p.sqrMagnitude - b * b;
                    t = b - Mathf.Sqrt(Mathf.Max(0f, reach * reach - side));
                }
                hits.Add((new RaycastHit { collider = c, distance = t }, p.sqrMagnitude));
            }
            hits.Sort((a, b) => a.hit.distance != b.hit.distance ? a.hit.distance.CompareTo(b.hit.distance) : a.centreDist.CompareTo(b.centreDist));
            int n = Mathf.Min(hits.Count, results.Length);
            for (int i = 0; i < n; i++) results[i] = hits[i].hit;
            return n;
        }

        static void Step(float dt)
        {
            foreach (Rigidbody b in Registry<Rigidbody>.Active())
                if (!b.isKinematic) b.Step(dt);

            List<Collider> all = LiveColliders();
            int n = all.Count;
            var bodies = new Rigidbody[n];
            var centres = new Vector3[n];
            var radii = new float[n];
            for (int i = 0; i < n; i++) { bodies[i] = all[i].Body; centres[i] = all[i].Center; radii[i] = all[i].Radius; }
            var now = new HashSet<long>();
            var entering = new List<(Collider, Collider)>();
            for (int i = 0; i < n; i++)
            {
                if (bodies[i] == null) continue;
                for (int j = 0; j < n; j++)
                {
                    // Each pair once: body-less colliders from any body, body pairs by index.
                    if (bodies[j] != null && (j <= i || bodies[i] == bodies[j])) continue;
                    Collider a = all[i], c = all[j];
                    if (a.gameObject == c.gameObject) continue;
                    float reach = radii[i] + radii[j];
                    if ((centres[i] - centres[j]).sqrMagnitude > reach * reach) continue;
                    int ia = a.GetInstanceID(), ic = c.GetInstanceID();
                    long key = ia < ic ? ((long)ia << 32) | (uint)ic : ((long)ic << 32) | (uint)ia;
                    now.Add(key);
                    if (!touching.Contains(key)) entering.Add((a, c));
                }
            }
            // Only enter messages exist here: pairs that stop touching just drop out, with no
            // OnTriggerExit, OnCollisionExit or Stay messages such as Unity sends.
            touching = now;
            foreach (var (a, c) in entering)
            {
                // Any touching pair with a rigidbody gets OnCollisionEnter here, kinematic or not;
                // Unity sends collision messages only when at least one body is non-kinematic.
                bool trigger = a.isTrigger || c.isTrigger;
                Send(a, c, trigger);
                Send(c, a, trigger);
            }
        }

        // Tells the collider's object (and its rigidbody's object) that it started touching other.
        static void Send(Collider self, Collider other, bool trigger)
        {
            if (self == null || other == null) return;
            object arg = trigger ? other : new Collision { collider = other };
            string msg = trigger ? "OnTriggerEnter" : "OnCollisionEnter";
            self.gameObject.SendMessage(msg, arg, SendMessageOptions.DontRequireReceiver);
            Rigidbody b = self.Body;
            if (b != null && b.gameObject != self.gameObject) b.gameObject.SendMessage(msg, arg, SendMessageOptions.DontRequireReceiver);
        }
    }
}
