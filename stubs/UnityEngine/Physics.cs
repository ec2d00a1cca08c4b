// Stand-in for the Unity engine's 2D physics, written from the callers in src/ and Unity's public API
// docs: each fixed step moves every non-kinematic Rigidbody2D by its velocity (and gravity), tests its
// CircleCollider2D against the other non-trigger colliders (circles, and boxes taken as axis-aligned),
// and on a new contact reflects the velocity on the normal, separates the bodies and sends
// OnCollisionEnter2D to both objects. No friction, rotation or joints.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Physics2D
    {
        public static Vector2 gravity = new Vector2(0, -9.81f);

        static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();

        internal static void Step(float dt)
        {
            var colliders = new List<Collider2D>();
            var bodies = new List<(Rigidbody2D body, CircleCollider2D circle)>();
            foreach (Component component in Host.Live())
            {
                // Triggers are skipped outright, so no OnTriggerEnter2D is ever sent here, unlike
                // Unity.
                if (component is Collider2D collider && collider.enabled && !collider.isTrigger && component.gameObject.activeInHierarchy)
                {
                    colliders.Add(collider);
                    Rigidbody2D body = component.GetComponent<Rigidbody2D>();
                    // Kinematic bodies are never moved here; in Unity a kinematic Rigidbody2D
                    // still moves by its velocity, only without gravity or forces.
                    if (body != null && !body.isKinematic && collider is CircleCollider2D circle)
                    {
                        bodies.Add((body, circle));
                    }
                }
            }
            foreach (var (body, _) in bodies)
            {
                body.velocity += gravity * body.gravityScale * dt;
                body.transform.position += (Vector3)(body.velocity * dt);
            }

            var now = new HashSet<(Collider2D, Collider2D)>();
            var entered = new List<(GameObject, GameObject, Vector2)>();
            foreach (var (body, circle) in bodies)
            {
                foreach (Collider2D other in colliders)
                {
                    if (other.gameObject == circle.gameObject || now.Contains((other, circle)))
                    {
                        continue;
                    }
                    if (!Overlap(circle, other, out Vector2 normal, out float depth, out Vector2 point))
                    {
                        continue;
                    }
                    now.Add((circle, other));
                    Rigidbody2D otherBody = other.GetComponent<Rigidbody2D>();
                    bool moving = otherBody != null && !otherBody.isKinematic;
                    float push = moving ? depth / 2 + 1e-4f : depth + 1e-4f;
                    body.transform.position += (Vector3)(normal * push);
                    body.velocity = Reflect(body.velocity, normal);
                    if (moving)
                    {
                        otherBody.transform.position -= (Vector3)(normal * push);
                        otherBody.velocity = Reflect(otherBody.velocity, -normal);
                    }
                    if (!touching.Contains((circle, other)) && !touching.Contains((other, circle)))
                    {
                        entered.Add((circle.gameObject, other.gameObject, point));
                    }
                }
            }
            touching = now;
            foreach (var (a, b, point) in entered)
            {
                var contacts = new[] { new ContactPoint2D { point = point } };
                Host.SendMessage(a, "OnCollisionEnter2D", new Collision2D { gameObject = b, contacts = contacts });
                Host.SendMessage(b, "OnCollisionEnter2D", new Collision2D { gameObject = a, contacts = contacts });
            }
        }

        /// <summary>Bounces only a body that moves into the surface.</summary>
        static Vector2 Reflect(Vector2 velocity, Vector2 normal)
        {
            float d = Vector2.Dot(velocity, normal);
            return d < 0 ? velocity - 2 * d * normal : velocity;
        }

        /// <summary>The normal points from the other collider to the circle.</summary>
        static bool Overlap(CircleCollider2D circle, Collider2D other, out Vector2 normal, out float depth, out Vector2 point)
        {
            Vector2 p = circle.Center;
            float r = circle.WorldRadius;
            normal = Vector2.up;
            depth = 0;
            point = p;
            if (other is CircleCollider2D round)
            {
                Vector2 diff = p - round.Center;
                float dist = diff.magnitude;
                depth = r + round.WorldRadius - dist;
                if (depth <= 0)
                {
                    return false;
                }
                normal = dist > 1e-6f ? diff / dist : Vector2.up;
                point = round.Center + normal * round.WorldRadius;
                return true;
            }
            Bounds box = other.bounds;
            Vector2 c = box.center;
            Vector2 h = box.size / 2;
            Vector2 d = p - c;
            var closest = new Vector2(Mathf.Clamp(d.x, -h.x, h.x), Mathf.Clamp(d.y, -h.y, h.y));
            if (closest == d)
            {
                float px = h.x - Math.Abs(d.x);
                float py = h.y - Math.Abs(d.y);
                normal = px < py ? new Vector2(Mathf.Sign(d.x), 0) : new Vector2(0, Mathf.Sign(d.y));
                depth = (px < py ? px : py) + r;
                point = px < py ? new Vector2(c.x + normal.x * h.x, p.y) : new Vector2(p.x, c.y + normal.y * h.y);
                return true;
            }
            Vector2 away = d - closest;
            float distance = away.magnitude;
            if (distance >= r)
            {
                return false;
            }
            normal = away / distance;
            depth = r - distance;
            point = c + closest;
            return true;
        }
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public bool isKinematic;
        public float gravityScale = 1f;
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;

        internal Vector2 Center => (Vector2)transform.position + offset;

        public virtual Bounds bounds => new Bounds(Center, Vector3.zero);
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;

        internal float WorldRadius => radius * Math.Max(Math.Abs(transform.lossyScale.x), Math.Abs(transform.lossyScale.y));

        public override Bounds bounds => new Bounds(Center, Vector3.one * 2 * WorldRadius);
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);

        public override Bounds bounds
        {
            get
            {
                Vector3 s = transform.lossyScale;
                return new Bounds(Center, new Vector3(size.x * Math.Abs(s.x), size.y * Math.Abs(s.y), 0));
            }
        }
    }

    public struct ContactPoint2D
    {
        /// <summary>
        /// Only the point is filled in; Unity's ContactPoint2D also gives the normal, the collider
        /// and more.
        /// </summary>
        public Vector2 point { get; set; }
    }

    public class Collision2D
    {
        public GameObject gameObject { get; set; }
        public ContactPoint2D[] contacts { get; set; }
    }
}
