// Stand-in for the Unity engine's physics, camera, input and navigation (UnityEngine, UnityEngine.AI).
// Bodies move by their velocity; there is no gravity and no collision response: the start says
// which objects touch (Player.Touch), and the top-down camera's rays hit box colliders.
using System;
using System.Linq;

namespace UnityEngine
{
    [Flags]
    public enum RigidbodyConstraints { None = 0, FreezePosition = 14 }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public Vector3 angularVelocity;
        public bool isKinematic;
        public RigidbodyConstraints constraints;
        public float mass = 1;

        public Vector3 position
        {
            get => transform.position;
            set => transform.position = value;
        }

        // Each collider counts as one unit of volume.
        public void SetDensity(float density) => mass = density;
        public void AddForce(Vector3 force) => velocity += force * (Player.FrameSeconds / mass);
        public void AddTorque(Vector3 torque) => angularVelocity += torque * (Player.FrameSeconds / mass);

        internal void Move(float seconds)
        {
            if (!isKinematic && constraints != RigidbodyConstraints.FreezePosition)
                position += velocity * seconds;
        }
    }

    public class Collider : Behaviour { }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = new Vector3(1, 1, 1);
    }

    public class SphereCollider : Collider { }
    public class MeshCollider : Collider { }

    public struct LayerMask
    {
        public int value;
    }

    public struct Ray
    {
        public Vector3 origin, direction;

        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            this.direction = direction;
        }
    }

    public struct RaycastHit
    {
        public Vector3 point;
        public Collider collider;
    }

    public static class Physics
    {
        /// <summary>
        /// Both calls do nothing in this stub, whereas in Unity they stop contacts between the two
        /// colliders or layers.
        /// </summary>
        public static void IgnoreCollision(Collider collider1, Collider collider2) { }
        public static void IgnoreLayerCollision(int layer1, int layer2) { }

        /// <summary>The nearest enabled box collider on a masked layer under a ray that goes straight down.</summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = default;
            // Only active, enabled box colliders are tested, and the ray's direction is ignored,
            // so every ray acts as if it points straight down; Unity instead casts along the given
            // direction against every collider type.
            foreach (var box in Player.scene.Where(o => o.activeInHierarchy && (layerMask & 1 << o.layer) != 0)
                         .SelectMany(o => o.components.OfType<BoxCollider>()).Where(b => b.enabled))
            {
                var center = box.transform.position + box.center;
                float top = center.y + box.size.y / 2;
                float distance = ray.origin.y - top;
                if (Math.Abs(ray.origin.x - center.x) <= box.size.x / 2 && Math.Abs(ray.origin.z - center.z) <= box.size.z / 2
                    && distance >= 0 && distance <= maxDistance)
                {
                    maxDistance = distance;
                    hitInfo = new RaycastHit { point = new Vector3(ray.origin.x, top, ray.origin.z), collider = box };
                }
            }
            return hitInfo.collider != null;
        }
    }

    /// <summary>Looks straight down over a 1080 x 1920 screen, 100 pixels to a world unit.</summary>
    public class Camera : Behaviour
    {
        public static Camera main => Player.scene.FirstOrDefault(o => o.tag == "MainCamera" && o.activeInHierarchy)?.GetComponent<Camera>();

        public Ray ScreenPointToRay(Vector2 pos) =>
            new Ray(transform.position + new Vector3((pos.x - 540) / 100, 0, (pos.y - 960) / 100), new Vector3(0, -1, 0));
    }

    public enum TouchPhase { Began }

    public struct Touch
    {
        public TouchPhase phase;
        public Vector2 position;
    }

    /// <summary>Mouse only: the start sets the button and the pointer.</summary>
    public static class Input
    {
        public static bool mouseDown;
        public static Vector2 mousePosition;
        /// <summary>
        /// This array is always empty in the stub, so touchCount is always 0, whereas Unity reports
        /// the screen's current touches.
        /// </summary>
        static readonly Touch[] touches = new Touch[0];

        public static int touchCount => touches.Length;
        public static Touch GetTouch(int index) => touches[index];
        public static bool GetMouseButton(int button) => button == 0 && mouseDown;
    }
}

namespace UnityEngine.AI
{
    /// <summary>Moves straight toward its destination at its speed.</summary>
    public class NavMeshAgent : Behaviour
    {
        public float speed = 3.5f;
        public Vector3 velocity { get; private set; }
        Vector3? destination;

        public void SetDestination(Vector3 target) => destination = target;

        internal void Move(float seconds)
        {
            var way = (destination ?? transform.position) - transform.position;
            float distance = way.magnitude;
            if (distance <= speed * seconds)
            {
                velocity = default;
                transform.position = destination ?? transform.position;
                return;
            }
            velocity = way * (speed / distance);
            transform.position += velocity * seconds;
        }
    }
}
