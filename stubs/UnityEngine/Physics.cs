// Stand-in for the Unity engine's physics: rigidbodies moved by their velocity, axis-aligned box
// colliders, enter messages when two boxes start to overlap, and raycasts by layer. Boxes are not
// pushed apart and there is no gravity.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public bool isKinematic;

        /// <summary>
        /// The transform moves at once here, whereas Unity's Rigidbody.MovePosition applies the
        /// move during the next physics step.
        /// </summary>
        public void MovePosition(Vector3 position) { transform.position = position; }
    }

    public class Collider : Component
    {
        public bool isTrigger;
        public Vector3 center;
        public Vector3 size = new Vector3(1f, 1f, 1f);

        // the Rigidbody on this object or the nearest parent
        internal Rigidbody attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    Rigidbody rb = t.GetComponent<Rigidbody>();
                    if (rb) { return rb; }
                }
                return null;
            }
        }

        internal Vector3 min { get { return transform.position + center - size * 0.5f; } }
        internal Vector3 max { get { return transform.position + center + size * 0.5f; } }
    }

    public class BoxCollider : Collider
    {
    }

    public class Collision
    {
        public GameObject gameObject;
    }

    public struct RaycastHit
    {
        public Collider collider;
        public float distance;
    }

    public struct LayerMask
    {
        // the project's layers, by number
        static string[] layers = { "Default", "Player", "ShadowControl" };

        public int value;

        public static implicit operator LayerMask(int mask) { return new LayerMask { value = mask }; }

        public static int NameToLayer(string layerName) { return Array.IndexOf(layers, layerName); }

        public static int GetMask(params string[] layerNames)
        {
            return layerNames.Select(NameToLayer).Where(i => i >= 0).Aggregate(0, (m, i) => m | 1 << i);
        }
    }

    public static class Physics
    {
        static HashSet<Tuple<Collider, Collider>> touching = new HashSet<Tuple<Collider, Collider>>();

        static IEnumerable<Collider> Colliders() { return Engine.Live(typeof(Collider)).Cast<Collider>(); }

        internal static void Step(float dt)
        {
            foreach (Rigidbody rb in Engine.Live(typeof(Rigidbody)).Cast<Rigidbody>().ToList())
            {
                if (!rb.isKinematic) { rb.transform.position = rb.transform.position + rb.velocity * dt; }
            }

            List<Collider> all = Colliders().ToList();
            Rigidbody[] bodies = all.Select(c => c.attachedRigidbody).ToArray();
            Vector3[] lo = all.Select(c => c.min).ToArray(), hi = all.Select(c => c.max).ToArray();
            HashSet<Tuple<Collider, Collider>> now = new HashSet<Tuple<Collider, Collider>>();
            for (int i = 0; i < all.Count; i++)
            {
                if (bodies[i] == null) { continue; }
                for (int j = 0; j < all.Count; j++)
                {
                    // a pair of two bodies is taken once, from its first side
                    if (bodies[j] == bodies[i] || (bodies[j] != null && j < i) || !Overlap(lo[i], hi[i], lo[j], hi[j])) { continue; }
                    Tuple<Collider, Collider> pair = i < j ? Tuple.Create(all[i], all[j]) : Tuple.Create(all[j], all[i]);
                    now.Add(pair);
                    if (!touching.Contains(pair)) { Enter(all[i], all[j]); Enter(all[j], all[i]); }
                }
            }
            touching = now;
        }

        static bool Overlap(Vector3 a0, Vector3 a1, Vector3 b0, Vector3 b1)
        {
            return a0.x < b1.x && b0.x < a1.x && a0.y < b1.y && b0.y < a1.y && a0.z < b1.z && b0.z < a1.z;
        }

        // Tells the scripts on self's object, and on its Rigidbody's object, that other came in.
        static void Enter(Collider self, Collider other)
        {
            if (!self || !other) { return; }
            Rigidbody otherBody = other.attachedRigidbody;
            Rigidbody body = self.attachedRigidbody;
            List<GameObject> targets = new List<GameObject> { self.gameObject };
            if (body != null && body.gameObject != self.gameObject) { targets.Add(body.gameObject); }
            foreach (GameObject go in targets)
            {
                foreach (MonoBehaviour script in go.components.OfType<MonoBehaviour>().ToList())
                {
                    if (self.isTrigger || other.isTrigger) { Engine.Send(script, "OnTriggerEnter", other); }
                    else { Engine.Send(script, "OnCollisionEnter", new Collision { gameObject = otherBody != null ? otherBody.gameObject : other.gameObject }); }
                }
            }
        }

        // The nearest box on a layer in the mask that the ray meets.
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = new RaycastHit { distance = float.PositiveInfinity };
            foreach (Collider c in Colliders())
            {
                if ((layerMask & 1 << c.gameObject.layer) == 0) { continue; }
                // A box that holds the origin gives distance 0 here and counts as a hit. Unity's
                // raycasts do not detect a collider that the ray starts inside.
                float d = Meet(origin, direction, c.min, c.max);
                if (d <= maxDistance && d < hitInfo.distance) { hitInfo = new RaycastHit { collider = c, distance = d }; }
            }
            return hitInfo.collider != null;
        }

        // distance along the ray to the box, or infinity when it misses
        static float Meet(Vector3 o, Vector3 d, Vector3 lo, Vector3 hi)
        {
            float near = 0f, far = float.PositiveInfinity;
            float[] os = { o.x, o.y, o.z }, ds = { d.x, d.y, d.z }, los = { lo.x, lo.y, lo.z }, his = { hi.x, hi.y, hi.z };
            for (int i = 0; i < 3; i++)
            {
                if (ds[i] == 0f)
                {
                    if (os[i] < los[i] || os[i] > his[i]) { return float.PositiveInfinity; }
                    continue;
                }
                // t0 and t1 are measured in lengths of the given direction. A direction that is
                // not of unit length therefore scales both the reported distance and the
                // maxDistance check, unlike Unity, which normalizes the direction and measures
                // world distance.
                float t0 = (los[i] - os[i]) / ds[i], t1 = (his[i] - os[i]) / ds[i];
                near = Math.Max(near, Math.Min(t0, t1));
                far = Math.Min(far, Math.Max(t0, t1));
            }
            return near <= far ? near : float.PositiveInfinity;
        }
    }
}
