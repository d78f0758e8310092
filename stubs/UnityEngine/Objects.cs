// A plain stand-in for Unity, not Unity's code: the objects and components that the game's scripts use,
// and the player loop that steps frames and sends Unity's messages to them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public class Object
    {
        public string name;
    }

    public class GameObject : Object
    {
        public Transform transform;
        public bool activeSelf = true;
        public List<Component> components = new();

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            PlayerLoop.objects.Add(this);
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        /// <summary>
        /// Only the flag is set in this stub; Unity also sends OnEnable or OnDisable to the
        /// object's behaviours.
        /// </summary>
        public void SetActive(bool value) => activeSelf = value;

        public T AddComponent<T>() where T : Component, new()
        {
            // Awake waits for the next PlayerLoop.Frame in this stub, while Unity calls it inside
            // AddComponent on an active object.
            var component = new T { gameObject = this };
            components.Add(component);
            PlayerLoop.added.Add(component);
            return component;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject;
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class MonoBehaviour : Component
    {
        readonly Dictionary<string, IEnumerator> invoked = new();

        public void StartCoroutine(IEnumerator routine) => PlayerLoop.routines.Add(routine);

        public void InvokeRepeating(string methodName, float time, float repeatRate) =>
            StartCoroutine(invoked[methodName] = Repeat(methodName, Time.time + time, repeatRate));

        public void CancelInvoke(string methodName)
        {
            if (invoked.Remove(methodName, out var routine)) PlayerLoop.routines.Remove(routine);
        }

        IEnumerator Repeat(string methodName, float due, float repeatRate)
        {
            for (; ; due += repeatRate)
            {
                while (Time.time < due) yield return null;
                PlayerLoop.Send(this, methodName);
            }
        }
    }

    public class Transform : Component
    {
        public Vector3 position;
        float angle;

        // Only turns about z, as a 2D game does; kept in [0, 360).
        public Vector3 eulerAngles
        {
            get => new Vector3(0, 0, angle);
            set => angle = (value.z % 360 + 360) % 360;
        }
        public Vector3 localEulerAngles { get => eulerAngles; set => eulerAngles = value; }
        public Vector3 forward => new Vector3(0, 0, 1);

        /// <summary>
        /// Only the z angle is used; Unity's Rotate also turns about x and y.
        /// </summary>
        public void Rotate(float xAngle, float yAngle, float zAngle) => eulerAngles = new Vector3(0, 0, angle + zAngle);

        // The scripts turn objects about their own position, which stays where it is.
        public void RotateAround(Vector3 point, Vector3 axis, float angle) => Rotate(0, 0, angle);
    }

    // Unity's part in play mode: each frame sends Awake and Start to new components, Update to active
    // objects, OnTriggerEnter2D to triggers, runs the coroutines, then loads the scene asked for.
    public static class PlayerLoop
    {
        public static List<GameObject> objects = new();
        public static List<Component> added = new();
        public static List<IEnumerator> routines = new();
        public static Action<int> buildScene; // the game's part: builds the objects of scene n
        static HashSet<(Collider2D, Collider2D)> overlapping = new();

        // As Unity's console: an exception on a script's thread is logged and play goes on.
        static PlayerLoop() => ExceptionHandling.SetUnhandledExceptionHandler(e =>
        {
            Debug.Log(e.GetType().Name + ": " + e.Message);
            return true;
        });

        public static void Send(Component target, string message, params object[] args) =>
            target.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(target, args);

        public static List<Component> Active() => objects.Where(o => o.activeSelf).SelectMany(o => o.components).ToList();

        public static void Frame(float delta)
        {
            Time.deltaTime = delta;
            Time.time += delta;
            var starting = added.ToList();
            added.Clear();
            starting.ForEach(c => Send(c, "Awake"));
            starting.ForEach(c => Send(c, "Start"));
            Active().ForEach(c => Send(c, "Update"));
            Triggers();
            foreach (var routine in routines.ToList())
                if (!routine.MoveNext()) routines.Remove(routine);
            Input.pressed.Clear();
            if (SceneManager.loading is int scene)
            {
                SceneManager.loading = null;
                // The old scene's objects are just dropped: no OnDisable or OnDestroy is sent, as
                // Unity would send them.
                objects.Clear();
                added.Clear();
                routines.Clear();
                overlapping.Clear();
                SceneManager.active.buildIndex = scene;
                buildScene(scene);
            }
        }

        static void Triggers()
        {
            var boxes = Active().OfType<BoxCollider2D>().ToList();
            var now = new HashSet<(Collider2D, Collider2D)>();
            foreach (var trigger in boxes.Where(b => b.isTrigger))
                foreach (var other in boxes.Where(b => b != trigger && b.Overlaps(trigger)))
                {
                    now.Add((trigger, other));
                    if (!overlapping.Contains((trigger, other)))
                        trigger.gameObject.components.ForEach(c => Send(c, "OnTriggerEnter2D", other));
                }
            overlapping = now;
        }

        internal static void Quit() => objects.SelectMany(o => o.components).ToList().ForEach(c => Send(c, "OnApplicationQuit"));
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
        internal static int? loading;
        internal static Scene active;

        public static void LoadScene(int sceneBuildIndex) => loading = sceneBuildIndex;
        public static Scene GetActiveScene() => active;
    }
}

namespace UnityEditor
{
    public static class EditorApplication
    {
        static bool playing = true;

        // Setting it to false ends play: OnApplicationQuit runs on every behaviour.
        public static bool isPlaying
        {
            get => playing;
            set
            {
                bool quit = playing && !value;
                playing = value;
                if (quit) UnityEngine.PlayerLoop.Quit();
            }
        }
    }
}
