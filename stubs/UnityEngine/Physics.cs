// Stand-in for the Unity engine's physics (Rigidbody, Collider, Collision, Physics): the engine is
// not available here. Plain: a non-kinematic body moves by its velocity under gravity and rests on
// top of the solid collider under it; colliders are axis-aligned boxes; each frame an overlapping
// pair gets OnTriggerEnter then OnTriggerStay when one is a trigger, else OnCollisionEnter then
// OnCollisionStay when one has a rigidbody.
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
        const float StepUpTolerance = 0.1f;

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

        internal static void Simulate(float deltaTime)
        {
            List<Box> boxes = liveBoxes();
            foreach (Rigidbody body in Engine._rigidbodies.ToArray())
            {
                if (!body.isKinematic && !body._destroyed && Engine.IsLive(body.gameObject))
                {
                    move(body, boxes, deltaTime);
                }
            }
            sendContacts(liveBoxes());
        }

        static void move(Rigidbody body, List<Box> boxes, float deltaTime)
        {
            if (body.useGravity)
            {
                body.velocity += gravity * deltaTime;
            }
            float bottomBefore = float.MaxValue;
            foreach (Box box in boxes)
            {
                if (box.Body == body && !box.Collider.isTrigger)
                {
                    bottomBefore = Mathf.Min(bottomBefore, box.Min.y);
                }
            }
            Vector3 step = body.velocity * deltaTime;
            body.transform.position += step;
            if (bottomBefore == float.MaxValue || body.velocity.y > 0f)
            {
                return;
            }

            // The highest solid top under the body that it reached during this step holds it.
            float support = float.MinValue;
            float bottomAfter = bottomBefore + step.y;
            foreach (Box own in boxes)
            {
                if (own.Body != body || own.Collider.isTrigger)
                {
                    continue;
                }
                Box moved = own;
                moved.Min += step;
                moved.Max += step;
                foreach (Box other in boxes)
                {
                    if (other.Body == body || other.Collider.isTrigger ||
                        moved.Min.x >= other.Max.x || other.Min.x >= moved.Max.x ||
                        moved.Min.z >= other.Max.z || other.Min.z >= moved.Max.z)
                    {
                        continue;
                    }
                    if (bottomAfter <= other.Max.y && bottomBefore >= other.Max.y - StepUpTolerance)
                    {
                        support = Mathf.Max(support, other.Max.y);
                    }
                }
            }
            if (support > float.MinValue)
            {
                body.transform.position += new Vector3(0f, support - bottomAfter, 0f);
                body.velocity = Vector3.zero;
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
