// Stand-in for Unity's physics (UnityEngine): every collider is a sphere of a stand-in radius on
// its object's layer; rays, overlaps and trigger contacts are worked out from those spheres.
// Rigidbodies keep the velocities that impulses give them; nothing is simulated.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;

        /// <summary>
        /// Stand-in only: the radius of the sphere around the object's position.
        /// </summary>
        public float radius = 0.5f;

        internal bool Live => enabled && gameObject.activeInHierarchy;
    }

    public enum ForceMode
    {
        Impulse = 1
    }

    public class Rigidbody : Component
    {
        public float mass = 1f;
        public Vector3 velocity;
        public Vector3 angularVelocity;

        public void AddForce(Vector3 force, ForceMode mode)
        {
            velocity += force / mass;
        }

        public void AddRelativeTorque(Vector3 torque, ForceMode mode)
        {
            angularVelocity += transform.rotation * torque / mass;
        }
    }

    public struct RaycastHit
    {
        public Collider collider;
        public float distance;
    }

    public static class Physics
    {
        private static readonly HashSet<(Collider, Collider)> contacts = new HashSet<(Collider, Collider)>();

        /// <summary>
        /// The nearest collider on the mask that the ray meets within maxDistance; a ray that
        /// starts inside a collider does not hit it.
        /// </summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = default;
            Vector3 dir = direction.normalized;
            foreach (Collider collider in Colliders(layerMask))
            {
                Vector3 offset = origin - collider.transform.position;
                float c = offset.sqrMagnitude - collider.radius * collider.radius;
                float b = Vector3.Dot(offset, dir);
                float distance = -b - Mathf.Sqrt(b * b - c);
                if (c > 0f && b * b >= c && distance >= 0f && distance <= maxDistance && (hitInfo.collider is null || distance < hitInfo.distance))
                {
                    hitInfo = new RaycastHit { collider = collider, distance = distance };
                }
            }
            return !(hitInfo.collider is null);
        }

        public static int OverlapSphereNonAlloc(Vector3 position, float radius, Collider[] results, int layerMask)
        {
            int count = 0;
            foreach (Collider collider in Colliders(layerMask))
            {
                if (count < results.Length && Touching(position, radius, collider))
                {
                    results[count++] = collider;
                }
            }
            return count;
        }

        private static IEnumerable<Collider> Colliders(int layerMask)
        {
            return Engine.objects.Where(go => (layerMask & (1 << go.layer)) != 0)
                .SelectMany(go => go.components).OfType<Collider>().Where(c => c.Live).ToList();
        }

        private static bool Touching(Vector3 position, float radius, Collider collider)
        {
            float reach = radius + collider.radius;
            return (collider.transform.position - position).sqrMagnitude < reach * reach;
        }

        /// <summary>
        /// Sends OnTriggerEnter to both objects when two live colliders, one a trigger, start to
        /// overlap.
        /// </summary>
        internal static void Step()
        {
            contacts.RemoveWhere(pair => !pair.Item1.Live || !pair.Item2.Live);
            Collider[] colliders = Colliders(~0).ToArray();
            for (int i = 0; i < colliders.Length; i++)
            {
                for (int j = i + 1; j < colliders.Length; j++)
                {
                    Collider a = colliders[i];
                    Collider b = colliders[j];
                    if (!(a.isTrigger || b.isTrigger) || !a.Live || !b.Live)
                    {
                        continue;
                    }
                    if (!Touching(a.transform.position, a.radius, b))
                    {
                        contacts.Remove((a, b));
                    }
                    else if (contacts.Add((a, b)))
                    {
                        Enter(a, b);
                        Enter(b, a);
                    }
                }
            }
        }

        private static void Enter(Collider self, Collider other)
        {
            foreach (MonoBehaviour behaviour in self.gameObject.components.OfType<MonoBehaviour>().ToArray())
            {
                if (self.Live && other.Live)
                {
                    behaviour.Send("OnTriggerEnter", other);
                }
            }
        }
    }
}
