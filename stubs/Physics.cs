// Stand-in for the engine's physics (UnityEngine: Rigidbody, colliders) and navigation (UnityEngine.AI). The host's step moves them.
using System;

namespace UnityEngine
{
    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public bool useGravity = true;
        public float mass = 1;
        public void AddForce(Vector3 force) => velocity += force * Time.fixedDeltaTime / mass;
    }

    public class Collider : Component
    {
        public bool enabled = true, isTrigger;
        public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);
    }

    public class BoxCollider : Collider
    {
        public Vector3 center, size = Vector3.one;
        public override Bounds bounds => new Bounds(transform.position + center, Vector3.Scale(size, transform.lossyScale));
    }

    public class SphereCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;
        public override Bounds bounds
        {
            get
            {
                var s = transform.lossyScale;
                float d = 2 * radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z)));
                return new Bounds(transform.position + center, new Vector3(d, d, d));
            }
        }
    }
}

namespace UnityEngine.AI
{
    public class NavMeshAgent : Behaviour
    {
        public float speed = 3.5f;
        public bool isStopped;
        bool hasDest;
        Vector3 dest;
        public bool SetDestination(Vector3 target) { dest = target; hasDest = true; return true; }
        Vector3 Flat => new Vector3(dest.x, transform.position.y, dest.z) - transform.position;

        /// <summary>
        /// This agent heads straight at the target, flattened to its own height, at full speed from
        /// the first step. Unity's agent follows a path over the navmesh and accelerates.
        /// </summary>
        internal void Step(float dt)
        {
            if (isStopped || !hasDest) return;
            var d = Flat; float m = d.magnitude;
            if (m < 1e-4f) return;
            transform.position += d / m * Math.Min(speed * dt, m);
            transform.rotation = Quaternion.LookRotation(d);
        }
    }

    public class NavMeshObstacle : Behaviour { }
}
