// A stand-in for the Unity engine: a plain physics of boxes, the camera, the navigation agent, and
// what a screen or a speaker would show, kept rather than drawn or played. Art is blank.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>A box of the given size around its object's position, never turned.</summary>
    public class Collider : Component
    {
        public Vector3 size = Vector3.one;
        public bool isTrigger;
    }

    public enum ForceMode { Force, Impulse }

    public class Rigidbody : Component
    {
        public Vector3 velocity, angularVelocity;
        public bool useGravity = true;
        public float mass = 1;

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force) =>
            velocity += force / mass * (mode == ForceMode.Impulse ? 1 : Time.deltaTime);

        public void AddTorque(Vector3 torque) => angularVelocity += torque / mass * Time.deltaTime;

        /// <summary>
        /// Unlike Unity, bodies here never push each other apart: boxes pass through one another.
        /// Only the ground at y = 0 stops a body, and only when it uses gravity.
        /// </summary>
        internal void Step(float dt)
        {
            if (useGravity)
                velocity += new Vector3(0, -9.81f * dt, 0);
            transform.position += velocity * dt;
            if (angularVelocity.magnitude > 0)
                transform.rotation = Quaternion.Euler(angularVelocity * (dt * Mathf.Rad2Deg)) * transform.rotation;
            Collider box = GetComponent<Collider>();
            float bottom = box ? box.size.y / 2 : 0;
            Vector3 p = transform.position;
            if (useGravity && p.y <= bottom)
            {
                // The ground at y = 0 holds it up and rubs it to rest.
                transform.position = new Vector3(p.x, bottom, p.z);
                velocity = new Vector3(velocity.x * 0.9f, Math.Max(velocity.y, 0), velocity.z * 0.9f);
                angularVelocity *= 0.9f;
            }
        }
    }

    public struct ContactPoint
    {
        public Vector3 point;
    }

    public class Collision
    {
        public GameObject gameObject;
        public ContactPoint[] contacts;
    }

    public struct Ray
    {
        public Vector3 origin, direction;

        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
    }

    public struct RaycastHit
    {
        public Collider collider;
        public Transform transform;
        public float distance;
    }

    public static class Physics
    {
        static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        static void Send(GameObject to, string message, object argument)
        {
            if (to && to.activeInHierarchy)
                foreach (MonoBehaviour b in to.components.OfType<MonoBehaviour>().ToList())
                    Engine.Send(b, message, argument);
        }

        /// <summary>Moves the rigidbodies, then tells both sides of each box pair that starts or stops
        /// touching.</summary>
        internal static void Step()
        {
            foreach (Rigidbody body in Object.FindObjectsOfType<Rigidbody>())
                body.Step(Time.deltaTime);
            Collider[] boxes = Object.FindObjectsOfType<Collider>();
            var now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < boxes.Length; i++)
                for (int j = i + 1; j < boxes.Length; j++)
                {
                    Collider a = boxes[i], b = boxes[j];
                    Vector3 pa = a.transform.position, pb = b.transform.position;
                    Vector3 reach = (a.size + b.size) / 2;
                    if (a.gameObject == b.gameObject || Math.Abs(pa.x - pb.x) >= reach.x || Math.Abs(pa.y - pb.y) >= reach.y || Math.Abs(pa.z - pb.z) >= reach.z)
                        continue;
                    now.Add((a, b));
                    if (touching.Contains((a, b)))
                        continue;
                    // Trigger messages here need no Rigidbody on either side, unlike Unity, where
                    // one of the two must have one.
                    if (a.isTrigger || b.isTrigger)
                    {
                        Send(a.gameObject, "OnTriggerEnter", b);
                        Send(b.gameObject, "OnTriggerEnter", a);
                    }
                    else if (a.GetComponent<Rigidbody>() || b.GetComponent<Rigidbody>())
                    {
                        // The contact is the middle of the boxes' overlap.
                        Vector3 point = (Max(pa - a.size / 2, pb - b.size / 2) + Min(pa + a.size / 2, pb + b.size / 2)) / 2;
                        Send(a.gameObject, "OnCollisionEnter", new Collision { gameObject = b.gameObject, contacts = new[] { new ContactPoint { point = point } } });
                        Send(b.gameObject, "OnCollisionEnter", new Collision { gameObject = a.gameObject, contacts = new[] { new ContactPoint { point = point } } });
                    }
                }
            // Only trigger pairs get an exit message here. Unity also sends OnCollisionExit, and
            // sends Stay messages each step, which this stub never does.
            foreach ((Collider a, Collider b) in touching.Where(pair => !now.Contains(pair) && (pair.Item1.isTrigger || pair.Item2.isTrigger)))
                if (a && b)
                {
                    Send(a.gameObject, "OnTriggerExit", b);
                    Send(b.gameObject, "OnTriggerExit", a);
                }
            touching = now;
        }

        static Vector3 Max(Vector3 a, Vector3 b) => new Vector3(Math.Max(a.x, b.x), Math.Max(a.y, b.y), Math.Max(a.z, b.z));
        static Vector3 Min(Vector3 a, Vector3 b) => new Vector3(Math.Min(a.x, b.x), Math.Min(a.y, b.y), Math.Min(a.z, b.z));

        /// <summary>The nearest box on the mask's layers that the ray enters within the distance; a box
        /// the ray starts in is not hit.</summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = default;
            foreach (Collider box in Object.FindObjectsOfType<Collider>().Where(c => (layerMask & (1 << c.gameObject.layer)) != 0))
            {
                float near = 0, far = maxDistance;
                bool inside = true;
                Vector3 low = box.transform.position - box.size / 2, high = box.transform.position + box.size / 2;
                float[] o = { ray.origin.x, ray.origin.y, ray.origin.z }, d = { ray.direction.x, ray.direction.y, ray.direction.z };
                float[] lo = { low.x, low.y, low.z }, hi = { high.x, high.y, high.z };
                for (int axis = 0; axis < 3 && near <= far; axis++)
                {
                    inside &= o[axis] > lo[axis] && o[axis] < hi[axis];
                    if (Math.Abs(d[axis]) < 1e-6f)
                    {
                        if (o[axis] < lo[axis] || o[axis] > hi[axis])
                            far = -1;
                        continue;
                    }
                    float t1 = (lo[axis] - o[axis]) / d[axis], t2 = (hi[axis] - o[axis]) / d[axis];
                    near = Math.Max(near, Math.Min(t1, t2));
                    far = Math.Min(far, Math.Max(t1, t2));
                }
                if (!inside && near <= far && (hitInfo.collider == null || near < hitInfo.distance))
                    hitInfo = new RaycastHit { collider = box, transform = box.transform, distance = near };
            }
            return hitInfo.collider != null;
        }
    }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60;

        public static Camera main => Engine.objects.Where(go => go.activeInHierarchy && go.tag == "MainCamera").Select(go => go.GetComponent<Camera>()).FirstOrDefault(c => c != null);

        /// <summary>A ray from the camera through a point of the screen, in pixels.</summary>
        public Ray ScreenPointToRay(Vector3 pos)
        {
            float tan = MathF.Tan(fieldOfView / 2 * Mathf.Deg2Rad);
            var local = new Vector3((pos.x / Screen.width * 2 - 1) * tan * Screen.width / Screen.height, (pos.y / Screen.height * 2 - 1) * tan, 1);
            return new Ray(transform.position, transform.rotation * local);
        }
    }

    public class Texture : Object { }

    public class Sprite : Object { }

    public class Material : Object
    {
        readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
        public Texture mainTexture;

        public Material() { }
        public Material(Material source)
        {
            name = source.name;
            mainTexture = source.mainTexture;
            colors = new Dictionary<string, Color>(source.colors);
        }

        public void SetColor(string propertyName, Color color) => colors[propertyName] = color;
        public Color GetColor(string propertyName) => colors.TryGetValue(propertyName, out Color c) ? c : default;
    }

    public class MeshRenderer : Component
    {
        /// <summary>
        /// Reading this field gives the shared instance. Unity's material getter instead makes each
        /// renderer its own copy on first access; here copies come only from cloning.
        /// </summary>
        public Material material;

        /// <summary>Each copy gets its own material.</summary>
        internal override void Cloned() => material = material == null ? null : new Material(material);
    }

    public class Light : Behaviour
    {
        public Color color;
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        public void Play() => isPlaying = true;
    }

    public class Animator : Behaviour
    {
        readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        public void SetBool(string name, bool value) => bools[name] = value;
        public bool GetBool(string name) => bools.TryGetValue(name, out bool value) && value;
    }

    public class AudioSource : Behaviour
    {
        /// <summary>
        /// Here a source plays until Stop is called. In Unity, isPlaying turns false by itself when
        /// a non-looping clip ends.
        /// </summary>
        public bool isPlaying { get; private set; }
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
    }
}

namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        public float fillAmount = 1;
        public Sprite sprite;
    }

    public class Text : Behaviour
    {
        public string text = "";
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        readonly Dictionary<string, float> values = new Dictionary<string, float>();

        public bool SetFloat(string name, float value)
        {
            values[name] = value;
            return true;
        }

        /// <summary>
        /// A parameter never set gives false here. Unity returns the current value of any exposed
        /// parameter.
        /// </summary>
        public bool GetFloat(string name, out float value) => values.TryGetValue(name, out value);
    }
}

namespace UnityEngine.AI
{
    public enum ObstacleAvoidanceType { NoObstacleAvoidance }

    /// <summary>Walks its object straight to the destination at its speed, facing the way it goes.</summary>
    public class NavMeshAgent : Behaviour
    {
        Vector3? target;
        public float speed = 3.5f, angularSpeed = 120;
        public bool autoBraking = true, isStopped;
        public ObstacleAvoidanceType obstacleAvoidanceType;

        public Vector3 destination { get => target ?? transform.position; set => target = value; }
        public float remainingDistance => Vector3.Distance(destination, transform.position);
        /// <summary>
        /// Fixed at false here, since no path is computed. In Unity it is true while a requested
        /// path is still being calculated.
        /// </summary>
        public bool pathPending => false;

        void Update()
        {
            Vector3 way = destination - transform.position;
            if (isStopped || way.magnitude < 1e-4f)
                return;
            transform.position += way.normalized * Math.Min(speed * Time.deltaTime, way.magnitude);
            if (Math.Abs(way.x) + Math.Abs(way.z) > 1e-4f)
                transform.rotation = Quaternion.LookRotation(new Vector3(way.x, 0, way.z));
        }
    }
}
