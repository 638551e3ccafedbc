// Stand-in for the Unity engine's physics: bodies, sphere and axis-aligned box colliders, contacts, layers and queries.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// A body moved by its velocity and, unless kinematic, by gravity and contacts.
    /// </summary>
    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public bool isKinematic;
        public bool useGravity = true;
    }

    /// <summary>
    /// How much of the velocity into a surface comes back: 1 reflects it, 0 stops it.
    /// </summary>
    public class PhysicMaterial : Object
    {
        public float bounciness;
    }

    /// <summary>
    /// A collider's shape sits at center from the transform's position; rotation and scale are not applied.
    /// </summary>
    public class Collider : Component
    {
        public Vector3 center;
        public PhysicMaterial material;

        internal Vector3 Centre => transform.position + center;
    }

    public class SphereCollider : Collider
    {
        public float radius = 0.5f;
    }

    public class BoxCollider : Collider
    {
        public Vector3 size = Vector3.one;
    }

    /// <summary>
    /// A new contact, sent to each side naming the other.
    /// </summary>
    public class Collision
    {
        public GameObject gameObject;
    }

    public struct Ray
    {
        public Vector3 origin;
        public Vector3 direction;

        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            this.direction = direction.normalized;
        }
    }

    public struct RaycastHit
    {
        public Vector3 point;
    }

    /// <summary>
    /// A set of layers, one bit each; layer names come from the table that the scene fills.
    /// </summary>
    public struct LayerMask
    {
        public static readonly string[] layerNames = new string[32];
        public int value;

        public static int NameToLayer(string layerName)
        {
            return Array.IndexOf(layerNames, layerName);
        }

        public static int GetMask(params string[] names)
        {
            return names.Sum(n => 1 << NameToLayer(n));
        }

        public static implicit operator int(LayerMask mask) => mask.value;
        public static implicit operator LayerMask(int value) => new LayerMask { value = value };
    }

    /// <summary>
    /// The physics step and the queries; the collision matrix says which layers touch.
    /// </summary>
    public static class Physics
    {
        private const float Gravity = -9.81f;
        /// <summary>
        /// Colliders closer than this still count as touching, so a resting contact stays one contact.
        /// </summary>
        private const float Touch = 0.01f;
        private static readonly bool[,] ignored = new bool[32, 32];
        private static HashSet<(Collider, Collider)> contacts = new HashSet<(Collider, Collider)>();

        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
        {
            ignored[layer1, layer2] = ignored[layer2, layer1] = ignore;
        }

        /// <summary>
        /// Moves the bodies, pushes them out of what they touch, answers their velocity and sends new contacts.
        /// </summary>
        internal static void Step(float deltaTime)
        {
            foreach (var body in Object.FindObjectsOfType<Rigidbody>().Where(b => !b.isKinematic))
            {
                if (body.useGravity)
                {
                    body.velocity.y += Gravity * deltaTime;
                }
                body.transform.position += body.velocity * deltaTime;
            }
            var colliders = Object.FindObjectsOfType<Collider>();
            var bodies = colliders.Select(c => c.GetComponent<Rigidbody>()).ToArray();
            var touching = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < colliders.Length; i++)
            {
                for (int j = i + 1; j < colliders.Length; j++)
                {
                    Collider a = colliders[i], b = colliders[j];
                    Rigidbody bodyA = bodies[i], bodyB = bodies[j];
                    if ((bodyA == null && bodyB == null) || a.gameObject == b.gameObject || ignored[a.gameObject.layer, b.gameObject.layer])
                    {
                        continue;
                    }
                    var depth = Overlap(a, b, out var normal);
                    if (depth < -Touch)
                    {
                        continue;
                    }
                    bool movesA = bodyA != null && !bodyA.isKinematic, movesB = bodyB != null && !bodyB.isKinematic;
                    var share = movesA && movesB ? 0.5f : 1f;
                    if (movesA)
                    {
                        Answer(bodyA, a, normal, depth * share);
                    }
                    if (movesB)
                    {
                        Answer(bodyB, b, -normal, depth * share);
                    }
                    touching.Add((a, b));
                    if (!contacts.Contains((a, b)))
                    {
                        Engine.Message(a.gameObject, "OnCollisionEnter", new Collision { gameObject = b.gameObject });
                        Engine.Message(b.gameObject, "OnCollisionEnter", new Collision { gameObject = a.gameObject });
                    }
                }
            }
            contacts = touching;
        }

        /// <summary>
        /// Stops or reflects the velocity into the surface; a body that keeps none of it is pushed out, while a
        /// bouncy one leaves by its reflected velocity, as pushing it out too would add energy at each bounce.
        /// </summary>
        private static void Answer(Rigidbody body, Collider collider, Vector3 normal, float depth)
        {
            var bounciness = collider.material == null ? 0 : collider.material.bounciness;
            if (depth > 0)
            {
                body.transform.position += normal * (depth * (1 - bounciness));
            }
            var into = Vector3.Dot(body.velocity, normal);
            if (into < 0)
            {
                body.velocity -= normal * (into * (1 + bounciness));
            }
        }

        /// <summary>
        /// How deep a overlaps b (below zero, the gap between them) and the normal that pushes a out of b.
        /// </summary>
        private static float Overlap(Collider a, Collider b, out Vector3 normal)
        {
            if (a is BoxCollider && b is SphereCollider)
            {
                var flipped = Overlap(b, a, out normal);
                normal = -normal;
                return flipped;
            }
            Vector3 ca = a.Centre, cb = b.Centre;
            if (a is SphereCollider sphere)
            {
                var gap = ca - Closest(b, ca);
                if (gap.magnitude > 1e-4f)
                {
                    normal = gap.normalized;
                    return sphere.radius - gap.magnitude;
                }
            }
            // Two boxes, or a sphere whose centre is inside the other shape: out along the axis of least overlap.
            Vector3 ha = Half(a), hb = Half(b);
            var depth = float.MaxValue;
            normal = Vector3.up;
            for (int i = 0; i < 3; i++)
            {
                var overlap = ha[i] + hb[i] - Mathf.Abs(ca[i] - cb[i]);
                if (overlap < depth)
                {
                    depth = overlap;
                    normal = Vector3.zero;
                    normal[i] = ca[i] < cb[i] ? -1 : 1;
                }
            }
            return depth;
        }

        private static Vector3 Half(Collider collider)
        {
            return collider is BoxCollider box ? box.size * 0.5f : Vector3.one * ((SphereCollider)collider).radius;
        }

        /// <summary>
        /// The point of the collider nearest to p; p itself when inside.
        /// </summary>
        private static Vector3 Closest(Collider collider, Vector3 p)
        {
            var centre = collider.Centre;
            if (collider is BoxCollider box)
            {
                var h = box.size * 0.5f;
                return new Vector3(Math.Clamp(p.x, centre.x - h.x, centre.x + h.x), Math.Clamp(p.y, centre.y - h.y, centre.y + h.y), Math.Clamp(p.z, centre.z - h.z, centre.z + h.z));
            }
            var radius = ((SphereCollider)collider).radius;
            return (p - centre).magnitude <= radius ? p : centre + (p - centre).normalized * radius;
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask)
        {
            return Object.FindObjectsOfType<Collider>()
                .Where(c => (layerMask & (1 << c.gameObject.layer)) != 0 && (Closest(c, position) - position).magnitude <= radius)
                .ToArray();
        }

        /// <summary>
        /// The nearest hit within maxDistance on a collider whose layer is in the mask.
        /// </summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = new RaycastHit();
            var nearest = maxDistance;
            var hit = false;
            foreach (var collider in Object.FindObjectsOfType<Collider>().Where(c => (layerMask & (1 << c.gameObject.layer)) != 0))
            {
                var distance = collider is BoxCollider box ? Distance(ray, box) : Distance(ray, (SphereCollider)collider);
                if (distance >= 0 && distance <= nearest)
                {
                    nearest = distance;
                    hitInfo.point = ray.origin + ray.direction * distance;
                    hit = true;
                }
            }
            return hit;
        }

        private static float Distance(Ray ray, BoxCollider box)
        {
            var centre = box.Centre;
            float near = 0, far = float.MaxValue;
            for (int i = 0; i < 3; i++)
            {
                float t1 = (centre[i] - box.size[i] / 2 - ray.origin[i]) / ray.direction[i];
                float t2 = (centre[i] + box.size[i] / 2 - ray.origin[i]) / ray.direction[i];
                near = Math.Max(near, Math.Min(t1, t2));
                far = Math.Min(far, Math.Max(t1, t2));
            }
            return near <= far ? near : -1;
        }

        private static float Distance(Ray ray, SphereCollider sphere)
        {
            var offset = ray.origin - sphere.Centre;
            var b = Vector3.Dot(offset, ray.direction);
            var d = b * b - Vector3.Dot(offset, offset) + sphere.radius * sphere.radius;
            return d < 0 ? -1 : -b - (float)Math.Sqrt(d);
        }
    }
}
