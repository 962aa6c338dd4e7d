// Stand-in for Unity's player loop (not Unity): builds the scene of a build index with the builder
// that the host registers, and calls the scripts' Awake, Start, FixedUpdate (0.02 s steps), Update
// (fps frames a second, 60 unless the host sets it) and coroutines, as Unity does. There is no
// physics engine: the host delivers collisions with Collide and a CharacterController's hits with
// Hit.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        public static bool quit;
        public static int fps = 60;
        internal static List<GameObject> roots = new List<GameObject>();
        internal static int scene = -1;
        internal static int pending = -1;
        private static Dictionary<int, Action> builders = new Dictionary<int, Action>();
        private static Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        private static List<Routine> routines = new List<Routine>();
        private static double fixedTime;

        private class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator body;
            public double wake;
        }

        private static double now;

        public static void Register(int buildIndex, Action build) { builders[buildIndex] = build; }

        // An object out of the scene, as a prefab is: only its copies are in the scene.
        public static GameObject Prefab(string name) { return new GameObject(name, false); }

        public static void Load(int buildIndex)
        {
            foreach (GameObject g in roots.ToArray())
                Object.Destroy(g);
            routines.Clear();
            scene = buildIndex;
            pending = -1;
            builders[buildIndex]();
            foreach (GameObject g in roots.ToArray())
                Wake(g);
        }

        public static void Run(float seconds)
        {
            for (int i = 0; i < Math.Round(seconds * fps) && !quit; i++)
                Frame();
        }

        public static void Frame(string keyDown = null)
        {
            Input.keyDown = keyDown;
            foreach (MonoBehaviour b in Live())
            {
                if (!b.started && Runs(b))
                {
                    b.started = true;
                    Send(b, "Start");
                }
            }
            Time.deltaTime = 0.02f;
            while (fixedTime + 0.02 <= now + 1e-6)
            {
                fixedTime += 0.02;
                foreach (MonoBehaviour b in Live())
                    if (b.started && Runs(b))
                        Send(b, "FixedUpdate");
            }
            Time.deltaTime = 1f / fps;
            foreach (MonoBehaviour b in Live())
                if (b.started && Runs(b))
                    Send(b, "Update");
            foreach (Routine r in routines.ToArray())
            {
                if (r.owner.gameObject.destroyed)
                    routines.Remove(r);
                else if (now >= r.wake - 1e-6)
                    Step(r);
            }
            Input.keyDown = null;
            now += 1.0 / fps;
            if (pending >= 0)
                Load(pending);
        }

        // Sends OnCollisionEnter, OnCollisionStay or OnCollisionExit to obj's behaviours, unless
        // Physics.IgnoreCollision set the pair aside.
        public static void Collide(GameObject obj, Collider other, string phase)
        {
            if (Physics.ignored.Contains((obj.GetComponent<Collider>(), other)))
                return;
            var collision = new Collision { collider = other };
            foreach (Component c in obj.components.ToArray())
                if (c is MonoBehaviour b)
                    Send(b, "OnCollision" + phase, collision);
        }

        // Sends OnControllerColliderHit to obj's behaviours: its CharacterController ran into other,
        // whose surface faces normal.
        public static void Hit(GameObject obj, Collider other, Vector3 normal)
        {
            var hit = new ControllerColliderHit { collider = other, normal = normal };
            foreach (Component c in obj.components.ToArray())
                if (c is MonoBehaviour b)
                    Send(b, "OnControllerColliderHit", hit);
        }

        internal static void StartCoroutine(MonoBehaviour owner, IEnumerator body)
        {
            var r = new Routine { owner = owner, body = body };
            routines.Add(r);
            Step(r);
        }

        private static void Step(Routine r)
        {
            if (!r.body.MoveNext())
                routines.Remove(r);
            else
                r.wake = now + (r.body.Current is WaitForSeconds w ? w.seconds : 0.001);
        }

        // Awake, once, on the behaviours of an active object of the scene and its children.
        internal static void Wake(GameObject g)
        {
            GameObject root = g;
            while (root.transform.parent != null)
                root = root.transform.parent.gameObject;
            if (!g.activeInHierarchy || !roots.Contains(root))
                return;
            foreach (Component c in g.components.ToArray())
            {
                if (c is MonoBehaviour b && !b.awoken)
                {
                    b.awoken = true;
                    Send(b, "Awake");
                }
            }
            foreach (Transform child in g.transform.children.ToArray())
                Wake(child.gameObject);
        }

        private static bool Runs(MonoBehaviour b)
        {
            return b.enabled && !b.gameObject.destroyed && b.gameObject.activeInHierarchy;
        }

        private static List<MonoBehaviour> Live()
        {
            var live = new List<MonoBehaviour>();
            foreach (GameObject g in roots)
                Collect(g, live);
            return live;
        }

        private static void Collect(GameObject g, List<MonoBehaviour> live)
        {
            if (!g.active)
                return;
            foreach (Component c in g.components)
                if (c is MonoBehaviour b)
                    live.Add(b);
            foreach (Transform child in g.transform.children)
                Collect(child.gameObject, live);
        }

        // Calls the script's method of that name, private ones too, as Unity does.
        private static void Send(MonoBehaviour b, string message, params object[] args)
        {
            var key = (b.GetType(), message);
            if (!methods.TryGetValue(key, out MethodInfo m))
                methods[key] = m = key.Item1.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (m != null)
                m.Invoke(b, BindingFlags.DoNotWrapExceptions, null, args, null);
        }
    }
}
