// Stand-in for Unity's components, PlayerPrefs, UI, scene management and navigation (Unity is a
// host program, not rebuilt here): only the members that the scripts in src/ call. There is no
// physics engine, renderer or sound: the host delivers collisions (Engine.Collide).
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public class Light : Behaviour
    {
        public float intensity;
    }

    public class AudioSource : Behaviour
    {
        public bool isPlaying;

        public void Play() { isPlaying = enabled; }
    }

    public enum RigidbodyConstraints { None = 0, FreezePositionY = 4 }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public float mass = 1f;
        public RigidbodyConstraints constraints;

        // With no physics engine, a force changes the velocity over one 0.02 s step and moves nothing.
        public void AddForce(Vector3 force)
        {
            velocity = velocity + force * (0.02f / mass);
        }
    }

    public static class Physics
    {
        public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);
        internal static HashSet<(Collider, Collider)> ignored = new HashSet<(Collider, Collider)>();

        public static void IgnoreCollision(Collider collider1, Collider collider2)
        {
            ignored.Add((collider1, collider2));
            ignored.Add((collider2, collider1));
        }
    }

    public class Collider : Component { }

    public class Collision
    {
        public Collider collider { get; internal set; }
    }

    public class ControllerColliderHit
    {
        public Collider collider { get; internal set; }
        public Vector3 normal { get; internal set; }
    }

    public class CharacterController : Collider
    {
        // Speed in units per second; y is ignored.
        public bool SimpleMove(Vector3 speed)
        {
            transform.position = transform.position + new Vector3(speed.x, 0f, speed.z) * Time.deltaTime;
            return true;
        }
    }

    public class Material : Object { }

    public class Sprite : Object { }

    public class Renderer : Component
    {
        public Material sharedMaterial;
    }

    public class Canvas : Behaviour { }

    public enum ParticleSystemCurveMode { Constant }

    public class ParticleSystem : Component
    {
        private float radius = 1f;
        private MinMaxCurve forceZ;
        private MinMaxCurve rate = new MinMaxCurve { constant = 10f };

        public ShapeModule shape { get { return new ShapeModule { system = this }; } }
        public ForceOverLifetimeModule forceOverLifetime { get { return new ForceOverLifetimeModule { system = this }; } }
        public EmissionModule emission { get { return new EmissionModule { system = this }; } }

        // The modules write through to their system.
        public struct ShapeModule
        {
            internal ParticleSystem system;
            public float radius { get { return system.radius; } set { system.radius = value; } }
        }

        public struct ForceOverLifetimeModule
        {
            internal ParticleSystem system;
            public MinMaxCurve z { get { return system.forceZ; } set { system.forceZ = value; } }
        }

        public struct EmissionModule
        {
            internal ParticleSystem system;
            public MinMaxCurve rateOverTime { get { return system.rate; } set { system.rate = value; } }
        }

        public struct MinMaxCurve
        {
            public ParticleSystemCurveMode mode;
            public float constant;
        }
    }

    // Kept in a plain text file in the working directory, read at first use and written by Save.
    public static class PlayerPrefs
    {
        private const string file = "PlayerPrefs.txt";
        private static Dictionary<string, int> prefs;

        private static Dictionary<string, int> Prefs
        {
            get
            {
                if (prefs == null)
                {
                    prefs = new Dictionary<string, int>();
                    if (File.Exists(file))
                        foreach (string[] kv in File.ReadAllLines(file).Select(l => l.Split('=')))
                            prefs[kv[0]] = int.Parse(kv[1]);
                }
                return prefs;
            }
        }

        public static int GetInt(string key)
        {
            return Prefs.TryGetValue(key, out int value) ? value : 0;
        }

        public static void SetInt(string key, int value) { Prefs[key] = value; }

        public static void Save()
        {
            File.WriteAllLines(file, Prefs.Select(p => p.Key + "=" + p.Value));
        }

        public static void DeleteAll() { prefs = new Dictionary<string, int>(); }
    }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text;
    }

    public class Slider : Behaviour
    {
        public float value;
    }

    public class Image : Behaviour
    {
        public Sprite sprite;
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex;
    }

    public static class SceneManager
    {
        // The scene is emptied at the end of the frame and the host builds the scene of that index.
        public static void LoadScene(int sceneBuildIndex) { Engine.pending = sceneBuildIndex; }

        public static Scene GetActiveScene() { return new Scene { buildIndex = Engine.scene }; }
    }
}

namespace UnityEngine.AI
{
    // Keeps the destination; there is no navigation.
    public class NavMeshAgent : Behaviour
    {
        public Vector3 destination;

        public bool SetDestination(Vector3 target)
        {
            destination = target;
            return true;
        }
    }
}
