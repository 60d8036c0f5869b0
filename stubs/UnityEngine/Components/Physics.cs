// Stand-in for Unity's Physics: no shapes of the land, so a ray meets nothing. The player loop's physics step (Simulate,
// after FixedUpdate) moves the bodies and, when the world bounds of two enabled colliders of different bodies (one at least
// with a Rigidbody) start to meet, sends OnCollisionEnter to both, once a contact.
// 2D: enabled 2D colliders whose boxes meet in x and y are in contact; each step a contact that ended sends OnCollisionExit2D
// to both, then one that goes on since the last step OnCollisionStay2D (the game has no OnCollisionEnter2D).
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Physics
    {
        static readonly HashSet<(Collider, Collider)> contacts = new HashSet<(Collider, Collider)>();
        static readonly HashSet<(Collider2D, Collider2D)> contacts2D = new HashSet<(Collider2D, Collider2D)>();

        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance) => false;

        internal static void Simulate(float dt)
        {
            var bodies = new List<Rigidbody>();
            var colliders = new List<Collider>();
            var colliders2D = new List<Collider2D>();
            foreach (Object o in PlayerLoop.AllObjects(typeof(Component), false))
            {
                if (o is Rigidbody body) bodies.Add(body);
                else if (o is Collider collider && collider.enabled) colliders.Add(collider);
                else if (o is Collider2D collider2D && collider2D.enabled) colliders2D.Add(collider2D);
            }
            foreach (Rigidbody body in bodies)
                body.Step(dt);

            var attached = new Rigidbody[colliders.Count];
            var box = new Bounds[colliders.Count];
            for (int i = 0; i < colliders.Count; i++)
            {
                attached[i] = colliders[i].attachedRigidbody;
                box[i] = colliders[i].bounds;
            }
            var touching = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider a = colliders[i], b = colliders[j];
                    Rigidbody bodyA = attached[i], bodyB = attached[j];
                    if (bodyA == bodyB) continue;
                    Bounds boundsA = box[i], boundsB = box[j];
                    if (!boundsA.Intersects(boundsB)) continue;
                    touching.Add((a, b));
                    if (contacts.Contains((a, b))) continue;
                    Vector3 relative = (bodyA != null ? bodyA.velocity : Vector3.zero) - (bodyB != null ? bodyB.velocity : Vector3.zero);
                    Vector3 point = (Vector3.Max(boundsA.min, boundsB.min) + Vector3.Min(boundsA.max, boundsB.max)) * 0.5f;
                    a.gameObject.SendMessage("OnCollisionEnter", new Collision(b, relative, new ContactPoint(point)), SendMessageOptions.DontRequireReceiver);
                    b.gameObject.SendMessage("OnCollisionEnter", new Collision(a, -relative, new ContactPoint(point)), SendMessageOptions.DontRequireReceiver);
                }
            contacts.Clear();
            contacts.UnionWith(touching);
            Simulate2D(colliders2D);
        }

        static void Simulate2D(List<Collider2D> colliders)
        {
            var box = colliders.ConvertAll(c => c.bounds);
            var touching = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                    if (box[i].min.x <= box[j].max.x && box[j].min.x <= box[i].max.x && box[i].min.y <= box[j].max.y && box[j].min.y <= box[i].max.y)
                        touching.Add((colliders[i], colliders[j]));
            foreach ((Collider2D a, Collider2D b) in contacts2D)
                if (!touching.Contains((a, b)) && a != null && b != null)
                    Send2D("OnCollisionExit2D", a, b);
            foreach ((Collider2D a, Collider2D b) in touching)
                if (contacts2D.Contains((a, b)))
                    Send2D("OnCollisionStay2D", a, b);
            contacts2D.Clear();
            contacts2D.UnionWith(touching);
        }

        static void Send2D(string message, Collider2D a, Collider2D b)
        {
            a.gameObject.SendMessage(message, new Collision2D(b.gameObject), SendMessageOptions.DontRequireReceiver);
            b.gameObject.SendMessage(message, new Collision2D(a.gameObject), SendMessageOptions.DontRequireReceiver);
        }
    }
}
