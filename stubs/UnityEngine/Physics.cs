// Stand-in for the Unity engine's physics (Rigidbody, Collider, Collision, Physics): the engine is
// not available here. Plain: a non-kinematic body moves by its velocity under gravity, moving bodies
// push each other apart, and each is pushed out of the solid colliders it overlaps the shortest way
// that frees it of them all, coming to rest on what holds it up;
// colliders are axis-aligned boxes; each frame an overlapping pair gets OnTriggerEnter then
// OnTriggerStay when one is a trigger, else OnCollisionEnter then OnCollisionStay when one has a
// rigidbody.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public bool isKinematic;
        public bool useGravity = true;
    }

    public class Collider : Component
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;
        public bool isTrigger;
        public bool enabled = true;

        public Rigidbody attachedRigidbody => GetComponentInParent<Rigidbody>();

        /// <summary>
        /// The world-space box around the local box, as its lowest and highest corners.
        /// </summary>
        internal void GetBounds(out Vector3 min, out Vector3 max)
        {
            min = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);
            max = -min;
            for (int i = 0; i < 8; i++)
            {
                var corner = new Vector3((i & 1) == 0 ? -0.5f : 0.5f, (i & 2) == 0 ? -0.5f : 0.5f, (i & 4) == 0 ? -0.5f : 0.5f);
                Vector3 world = transform.TransformPoint(center + Vector3.Scale(corner, size));
                min = Vector3.Min(min, world);
                max = Vector3.Max(max, world);
            }
        }
    }

    public class Collision
    {
        public Collider collider;
        public Rigidbody rigidbody;

        /// <summary>
        /// The other body's object when it has a rigidbody, else the other collider's object.
        /// </summary>
        public GameObject gameObject => rigidbody != null ? rigidbody.gameObject : collider.gameObject;
    }

    public static class Physics
    {
        const float ContactMargin = 0.01f;

        public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);

        static HashSet<(Collider, Collider)> _contacts = new HashSet<(Collider, Collider)>();

        struct Box
        {
            public Collider Collider;
            public Rigidbody Body;
            public Vector3 Min, Max;
        }

        internal static void Reset()
        {
            _contacts.Clear();
            gravity = new Vector3(0f, -9.81f, 0f);
        }

        static List<Box> liveBoxes()
        {
            var boxes = new List<Box>();
            foreach (Collider collider in Engine._colliders)
            {
                if (collider.enabled && !collider._destroyed && Engine.IsLive(collider.gameObject))
                {
                    var box = new Box { Collider = collider, Body = collider.attachedRigidbody };
                    collider.GetBounds(out box.Min, out box.Max);
                    boxes.Add(box);
                }
            }
            return boxes;
        }

        static bool overlaps(Box a, Box b, float margin) =>
            a.Min.x <= b.Max.x + margin && b.Min.x <= a.Max.x + margin &&
            a.Min.y <= b.Max.y + margin && b.Min.y <= a.Max.y + margin &&
            a.Min.z <= b.Max.z + margin && b.Min.z <= a.Max.z + margin;

        /// <summary>
        /// A moving body's solid colliders, and how far the body has moved since they were measured.
        /// </summary>
        class Body
        {
            public Rigidbody Rigidbody;
            public List<Box> Boxes = new List<Box>();
            public Vector3 Moved;
        }

        internal static void Simulate(float deltaTime)
        {
            var bodies = new Dictionary<Rigidbody, Body>();
            var solids = new List<Box>();
            foreach (Box box in liveBoxes())
            {
                if (box.Collider.isTrigger)
                {
                    continue;
                }
                if (box.Body == null || box.Body.isKinematic)
                {
                    solids.Add(box);
                    continue;
                }
                if (!bodies.TryGetValue(box.Body, out Body body))
                {
                    bodies[box.Body] = body = new Body { Rigidbody = box.Body };
                }
                body.Boxes.Add(box);
            }
            foreach (Rigidbody rigidbody in Engine._rigidbodies.ToArray())
            {
                if (!rigidbody.isKinematic && !rigidbody._destroyed && Engine.IsLive(rigidbody.gameObject))
                {
                    if (rigidbody.useGravity)
                    {
                        rigidbody.velocity += gravity * deltaTime;
                    }
                    Vector3 step = rigidbody.velocity * deltaTime;
                    rigidbody.transform.position += step;
                    if (bodies.TryGetValue(rigidbody, out Body body))
                    {
                        body.Moved = step;
                    }
                }
            }

            // Moving bodies push each other apart, then the solid colliders push them out.
            var moving = new List<Body>(bodies.Values);
            for (int i = 0; i < moving.Count; i++)
            {
                for (int j = i + 1; j < moving.Count; j++)
                {
                    foreach (Box box in moving[j].Boxes)
                    {
                        separate(moving[i], box, moving[j]);
                    }
                }
            }
            foreach (Body body in moving)
            {
                pushOut(body, solids);
            }
            sendContacts(liveBoxes());
        }

        /// <summary>
        /// Pushes the body out of another moving body's box the shortest way, halfway, and the other
        /// body the other half.
        /// </summary>
        static void separate(Body body, Box box, Body other)
        {
            foreach (Box own in body.Boxes)
            {
                Vector3 min = own.Min + body.Moved, max = own.Max + body.Moved;
                Vector3 otherMin = box.Min + other.Moved, otherMax = box.Max + other.Moved;
                if (min.x >= otherMax.x || otherMin.x >= max.x || min.y >= otherMax.y || otherMin.y >= max.y ||
                    min.z >= otherMax.z || otherMin.z >= max.z)
                {
                    continue;
                }
                Vector3 push = Vector3.zero;
                float least = float.MaxValue;
                for (int axis = 0; axis < 3; axis++)
                {
                    Vector3 unit = axis == 0 ? Vector3.right : axis == 1 ? Vector3.up : Vector3.forward;
                    float forward = Vector3.Dot(otherMax - min, unit), back = Vector3.Dot(max - otherMin, unit);
                    if (Mathf.Min(forward, back) < least)
                    {
                        least = Mathf.Min(forward, back);
                        push = forward < back ? unit * forward : unit * -back;
                    }
                }
                shift(body, push / 2f);
                shift(other, push / -2f);
            }
        }

        /// <summary>
        /// Lifts each of the body's boxes onto the solid colliders it has sunk into from above, then
        /// pushes it out of the others one at a time, the shortest way that runs into no further solid,
        /// so that solids that meet hold as one.
        /// </summary>
        static void pushOut(Body body, List<Box> solids)
        {
            const float tolerance = ContactMargin / 100f;
            foreach (Box own in body.Boxes)
            {
                foreach (Box solid in solids)
                {
                    Box at = shifted(own, body.Moved);
                    if (overlaps(at, solid, 0f) && solid.Max.y < (at.Min.y + at.Max.y) / 2f)
                    {
                        shift(body, Vector3.up * (solid.Max.y - at.Min.y));
                    }
                }
                for (int round = 0; round < 4; round++)
                {
                    Box at = shifted(own, body.Moved);
                    List<Box> inside = solids.FindAll(solid => overlaps(at, solid, -tolerance));
                    if (inside.Count == 0)
                    {
                        break;
                    }
                    Vector3 push = Vector3.zero;
                    float least = float.MaxValue;
                    foreach (Box solid in inside)
                    {
                        foreach (Vector3 unit in Directions)
                        {
                            float distance = exit(at, solid, unit);
                            for (int tries = 0; tries < solids.Count; tries++)
                            {
                                Box there = shifted(at, unit * distance);
                                int hit = solids.FindIndex(other => overlaps(there, other, -tolerance) &&
                                    !inside.Exists(held => held.Collider == other.Collider));
                                if (hit < 0)
                                {
                                    break;
                                }
                                distance += exit(there, solids[hit], unit);
                            }
                            if (distance < least)
                            {
                                least = distance;
                                push = unit * distance;
                            }
                        }
                    }
                    shift(body, push);
                }
            }
        }

        static readonly Vector3[] Directions = { Vector3.right, -Vector3.right, Vector3.up, Vector3.down, Vector3.forward, -Vector3.forward };

        static Box shifted(Box box, Vector3 offset) =>
            new Box { Collider = box.Collider, Body = box.Body, Min = box.Min + offset, Max = box.Max + offset };

        /// <summary>
        /// How far the box must move along the axis direction to leave the solid.
        /// </summary>
        static float exit(Box box, Box solid, Vector3 unit) =>
            Vector3.Dot(unit.x + unit.y + unit.z > 0f ? solid.Max - box.Min : solid.Min - box.Max, unit);

        /// <summary>
        /// Moves the body and stops its motion against the push; a body pushed up has landed and rests.
        /// </summary>
        static void shift(Body body, Vector3 push)
        {
            body.Rigidbody.transform.position += push;
            body.Moved += push;
            Vector3 direction = push.normalized;
            float against = Vector3.Dot(body.Rigidbody.velocity, direction);
            if (push.y > 0f)
            {
                body.Rigidbody.velocity = Vector3.zero;
            }
            else if (against < 0f)
            {
                body.Rigidbody.velocity -= direction * against;
            }
        }

        static void sendContacts(List<Box> boxes)
        {
            var contacts = new HashSet<(Collider, Collider)>();
            var messages = new List<(Box, Box, bool)>();
            for (int i = 0; i < boxes.Count; i++)
            {
                for (int j = i + 1; j < boxes.Count; j++)
                {
                    Box a = boxes[i], b = boxes[j];
                    bool trigger = a.Collider.isTrigger || b.Collider.isTrigger;
                    if ((a.Body == null && b.Body == null) || a.Body == b.Body || !overlaps(a, b, ContactMargin))
                    {
                        continue;
                    }
                    if (!trigger && (a.Body == null || a.Body.isKinematic) && (b.Body == null || b.Body.isKinematic))
                    {
                        continue;
                    }
                    contacts.Add((a.Collider, b.Collider));
                    messages.Add((a, b, _contacts.Contains((a.Collider, b.Collider))));
                }
            }
            _contacts = contacts;
            foreach (var (a, b, stay) in messages)
            {
                bool trigger = a.Collider.isTrigger || b.Collider.isTrigger;
                string message = (trigger ? "OnTrigger" : "OnCollision") + (stay ? "Stay" : "Enter");
                deliver(a, b, message, trigger);
                deliver(b, a, message, trigger);
            }
        }

        static void deliver(Box self, Box other, string message, bool trigger)
        {
            if (self.Collider._destroyed || other.Collider._destroyed)
            {
                return;
            }
            object argument = trigger ? (object)other.Collider : new Collision { collider = other.Collider, rigidbody = other.Body };
            Engine.SendToGameObject(self.Collider.gameObject, message, argument);
            if (self.Body != null && self.Body.gameObject != self.Collider.gameObject)
            {
                Engine.SendToGameObject(self.Body.gameObject, message, argument);
            }
        }
    }
}
