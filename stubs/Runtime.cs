// Stand-in for Unity's input, time, camera, rendering, audio, scene and event classes: a plain
// headless replacement written from what src/ calls, not Unity.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum KeyCode
    {
        Escape
    }

    public enum CursorLockMode
    {
        None,
        Locked
    }

    public static class Input
    {
        // Mouse axes count this many units a pixel
        private const float AxisPerPixel = 0.1f;
        internal static Vector3 Pending;
        internal static readonly bool[] PendingHeld = new bool[3];
        internal static readonly HashSet<KeyCode> PendingKeys = new HashSet<KeyCode>();
        private static readonly bool[] _held = new bool[3];
        private static readonly bool[] _down = new bool[3];
        private static readonly bool[] _up = new bool[3];
        private static readonly HashSet<KeyCode> _keys = new HashSet<KeyCode>();
        private static Vector3 _motion;

        public static Vector3 mousePosition { get; private set; }

        public static bool GetMouseButton(int button)
        {
            return _held[button];
        }

        public static bool GetMouseButtonDown(int button)
        {
            return _down[button];
        }

        public static bool GetMouseButtonUp(int button)
        {
            return _up[button];
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return _keys.Contains(key);
        }

        public static float GetAxis(string axisName)
        {
            return axisName == "Mouse X" ? _motion.x * AxisPerPixel : axisName == "Mouse Y" ? _motion.y * AxisPerPixel : 0f;
        }

        public static float GetAxisRaw(string axisName)
        {
            return GetAxis(axisName);
        }

        internal static void NextFrame()
        {
            _motion = Pending - mousePosition;
            mousePosition = Pending;
            for (int b = 0; b < _held.Length; b++)
            {
                _down[b] = PendingHeld[b] && !_held[b];
                _up[b] = !PendingHeld[b] && _held[b];
                _held[b] = PendingHeld[b];
            }
            _keys.Clear();
            _keys.UnionWith(PendingKeys);
            PendingKeys.Clear();
        }

        internal static void Clear()
        {
            Array.Clear(PendingHeld);
            PendingKeys.Clear();
            Pending = Vector3.zero;
            NextFrame();
            NextFrame();
        }
    }

    public static class Time
    {
        /// <summary>
        /// Fixed at one sixtieth of a second; in Unity it is the measured length of the previous
        /// frame.
        /// </summary>
        public static float deltaTime => 1f / 60f;
        public static float time { get; internal set; }
    }

    public static class Cursor
    {
        public static CursorLockMode lockState { get; set; }
    }

    public static class Application
    {
        public static void Quit()
        {
            Host.HasQuit = true;
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }
    }

    public static class Random
    {
        private static readonly System.Random _random = new System.Random();

        public static int Range(int minInclusive, int maxExclusive)
        {
            return _random.Next(minInclusive, maxExclusive);
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class AddComponentMenu : Attribute
    {
        public AddComponentMenu(string menuName)
        {
        }
    }

    // A perspective camera on a screen of Width by Height pixels
    public class Camera : Behaviour
    {
        public const float Width = 800f;
        public const float Height = 600f;
        public float fieldOfView = 60f;

        public static Camera main => Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled && c.tag == "MainCamera");

        private float Focal => Height / 2f / MathF.Tan(fieldOfView * Mathf.Deg2Rad / 2f);

        public Ray ScreenPointToRay(Vector3 position)
        {
            var local = new Vector3(position.x - Width / 2f, position.y - Height / 2f, Focal);
            // The ray starts at the camera's position; Unity starts it on the near clip plane.
            return new Ray(transform.position, transform.rotation * local);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            return new Vector3(Width / 2f + local.x * Focal / local.z, Height / 2f + local.y * Focal / local.z, local.z);
        }
    }

    public class Material
    {
        public Color color = new Color(1f, 1f, 1f);

        public override string ToString()
        {
            return "Material " + color;
        }
    }

    public class MeshRenderer : Component
    {
        public bool enabled = true;
        private Material _material;

        // Each renderer gets its own instance
        public Material material => _material ??= new Material();
    }

    public class AudioSource : Behaviour
    {
        public bool isPlaying { get; private set; }

        public void Play()
        {
            // Nothing ends playback here, so isPlaying stays true until Stop; in Unity it turns
            // false once a non-looping clip finishes.
            isPlaying = true;
        }

        public void Stop()
        {
            isPlaying = false;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex { get; internal set; }
    }

    public static class SceneManager
    {
        // Loads at the end of the frame
        public static void LoadScene(int sceneBuildIndex)
        {
            Host.SceneToLoad = sceneBuildIndex;
        }

        public static Scene GetActiveScene()
        {
            return new Scene { buildIndex = Host.SceneIndex };
        }
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        private readonly List<UnityAction> _listeners = new List<UnityAction>();

        public void AddListener(UnityAction call)
        {
            _listeners.Add(call);
        }

        public void Invoke()
        {
            foreach (UnityAction call in _listeners.ToList())
            {
                call();
            }
        }
    }
}
