// Stand-in for the Unity player loop, for the host only (not Unity's API): it runs one frame at a
// time, takes the mouse and keys for the next frame, holds the build list and tells that the game
// quit.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Host
    {
        internal static readonly List<GameObject> Objects = new List<GameObject>();
        internal static readonly List<Component> Components = new List<Component>();
        internal static readonly List<Coroutine> Routines = new List<Coroutine>();
        private static readonly List<Object> _toDestroy = new List<Object>();
        private static readonly Dictionary<(Type, string), MethodInfo> _messages = new Dictionary<(Type, string), MethodInfo>();
        private static int _frame;
        internal static int SceneToLoad = -1;
        internal static int SceneIndex;

        // Each entry creates the objects of one scene
        public static readonly List<Action> BuildList = new List<Action>();
        public static bool HasQuit { get; internal set; }
        public static IEnumerable<GameObject> AllObjects => Objects;

        public static void MoveMouse(Vector3 position)
        {
            Input.Pending = position;
        }

        public static void SetButton(int button, bool held)
        {
            Input.PendingHeld[button] = held;
        }

        public static void PressKey(KeyCode key)
        {
            Input.PendingKeys.Add(key);
        }

        // Clears every object and the frame state, as a fresh start of the player
        public static void Reset()
        {
            foreach (GameObject o in Objects.ToList())
            {
                DestroyNow(o);
            }
            Routines.Clear();
            _toDestroy.Clear();
            BuildList.Clear();
            Physics.Touching.Clear();
            Input.Clear();
            Time.time = 0f;
            Cursor.lockState = CursorLockMode.None;
            HasQuit = false;
            SceneToLoad = -1;
        }

        // Loading a scene destroys every object not kept by DontDestroyOnLoad
        public static void Load(int buildIndex)
        {
            foreach (GameObject o in Objects.Where(o => !o.Kept && o.transform.parent == null).ToList())
            {
                DestroyNow(o);
            }
            SceneIndex = buildIndex;
            BuildList[buildIndex]();
        }

        public static void Step()
        {
            _frame++;
            Time.time += Time.deltaTime;
            Input.NextFrame();
            foreach (MonoBehaviour b in Live())
            {
                if (!b.Awoken)
                {
                    Wake(b);
                }
                if (b.enabled && !b.Started)
                {
                    b.Started = true;
                    Send(b, "Start");
                }
            }
            Physics.Step();
            Run("Update");
            foreach (Coroutine c in Routines.ToList())
            {
                if (!c.Done && c.Frame < _frame && Time.time >= c.WakeTime)
                {
                    Advance(c);
                }
            }
            Routines.RemoveAll(c => c.Done);
            Run("LateUpdate");
            foreach (Object o in _toDestroy.ToList())
            {
                DestroyNow(o);
            }
            _toDestroy.Clear();
            if (SceneToLoad >= 0)
            {
                int index = SceneToLoad;
                SceneToLoad = -1;
                Load(index);
            }
        }

        internal static void Wake(MonoBehaviour b)
        {
            b.Awoken = true;
            Send(b, "Awake");
        }

        internal static void Advance(Coroutine c)
        {
            c.Frame = _frame;
            try
            {
                if (c.Routine.MoveNext())
                {
                    // Any yielded value but WaitForSeconds resumes on the next frame here, a
                    // yielded Coroutine included, unlike Unity, which waits for a yielded
                    // coroutine to finish.
                    c.WakeTime = c.Routine.Current is WaitForSeconds wait ? Time.time + wait.Seconds : 0f;
                }
                else
                {
                    c.Done = true;
                }
            }
            catch (Exception e)
            {
                c.Done = true;
                Console.Error.WriteLine(e);
            }
        }

        // Calls a message by name, public or private; an exception is written out and the frame goes on
        internal static void Send(MonoBehaviour b, string message, object argument = null)
        {
            if (!_messages.TryGetValue((b.GetType(), message), out MethodInfo method))
            {
                method = b.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                _messages[(b.GetType(), message)] = method;
            }
            try
            {
                method?.Invoke(b, method.GetParameters().Length == 0 ? null : new[] { argument });
            }
            catch (TargetInvocationException e)
            {
                Console.Error.WriteLine(e.InnerException);
            }
        }

        internal static void Send(GameObject target, string message, object argument)
        {
            foreach (MonoBehaviour b in target.GetComponents<MonoBehaviour>())
            {
                Send(b, message, argument);
            }
        }

        internal static void Destroy(Object o)
        {
            _toDestroy.Add(o);
        }

        private static List<MonoBehaviour> Live()
        {
            return Components.OfType<MonoBehaviour>().Where(b => b.gameObject.activeInHierarchy).ToList();
        }

        private static void Run(string message)
        {
            foreach (MonoBehaviour b in Live())
            {
                // An object turned off or destroyed earlier in this frame gets no more calls
                if (b.enabled && b.Started && !b.Destroyed && b.gameObject.activeInHierarchy)
                {
                    Send(b, message);
                }
            }
        }

        /// <summary>
        /// No OnDisable or OnDestroy message is sent to a destroyed script in this stub, unlike
        /// Unity, which calls OnDestroy on a destroyed script that had awoken.
        /// </summary>
        private static void DestroyNow(Object o)
        {
            o.Destroyed = true;
            if (o is GameObject go)
            {
                foreach (GameObject child in Objects.Where(c => c.transform.parent == go.transform).ToList())
                {
                    DestroyNow(child);
                }
                foreach (Component c in go.Components.ToList())
                {
                    DestroyNow(c);
                }
                Objects.Remove(go);
            }
            else if (o is Component c)
            {
                c.gameObject.Components.Remove(c);
                Components.Remove(c);
                Routines.RemoveAll(r => ReferenceEquals(r.Owner, c));
            }
        }
    }
}
