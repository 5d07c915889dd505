// Stand-in for the Unity engine's platform services (Time, Random, Input, Cursor, Screen,
// QualitySettings, Application, Debug, Resources): the engine is not available here. The host
// feeds time and input and registers prefabs; text assets come from the output's Resources/.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float timeScale { get; set; } = 1f;

        internal static void Advance(float realDelta)
        {
            unscaledDeltaTime = realDelta;
            unscaledTime += realDelta;
            deltaTime = realDelta * timeScale;
            time += deltaTime;
        }

        internal static void Reset()
        {
            time = deltaTime = unscaledTime = unscaledDeltaTime = 0f;
            timeScale = 1f;
        }
    }

    public static class Random
    {
        static System.Random _random = new System.Random();

        /// <summary>
        /// Seeds the generator, so that a run can be repeated.
        /// </summary>
        public static void InitState(int seed)
        {
            _random = new System.Random(seed);
        }

        /// <summary>
        /// value comes from NextDouble, so it lies in [0, 1) and never reaches 1. Unity's
        /// Random.value includes 1. The float Range built on it likewise never returns max, where
        /// Unity's does.
        /// </summary>
        public static float value => (float)_random.NextDouble();

        public static float Range(float min, float max) => min + (max - min) * value;

        public static int Range(int min, int max) => max <= min ? min : _random.Next(min, max);
    }

    public enum KeyCode
    {
        None, Space, Escape, Return, E, W, A, S, D, UpArrow, DownArrow, LeftArrow, RightArrow, Alpha1, Alpha2
    }

    public static class Input
    {
        static readonly HashSet<KeyCode> _held = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> _down = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> _up = new HashSet<KeyCode>();
        static readonly bool[] _buttonHeld = new bool[3];
        static readonly bool[] _buttonDown = new bool[3];
        static readonly bool[] _buttonUp = new bool[3];
        static readonly Dictionary<string, float> _axes = new Dictionary<string, float>();

        public static bool GetKey(KeyCode key) => _held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => _down.Contains(key);
        public static bool GetMouseButton(int button) => _buttonHeld[button];
        public static bool GetMouseButtonDown(int button) => _buttonDown[button];
        public static bool GetMouseButtonUp(int button) => _buttonUp[button];
        /// <summary>
        /// An axis name that was not set this frame reads 0 here. Unity throws for an axis that is
        /// not set up in its input settings.
        /// </summary>
        public static float GetAxis(string axisName) => _axes.TryGetValue(axisName, out float value) ? value : 0f;

        /// <summary>
        /// Host-facing: presses or releases a key for the coming frame.
        /// </summary>
        public static void SetKey(KeyCode key, bool held)
        {
            if (held && _held.Add(key))
            {
                _down.Add(key);
            }
            else if (!held && _held.Remove(key))
            {
                _up.Add(key);
            }
        }

        /// <summary>
        /// Host-facing: presses or releases a mouse button for the coming frame.
        /// </summary>
        public static void SetMouseButton(int button, bool held)
        {
            if (held != _buttonHeld[button])
            {
                (held ? _buttonDown : _buttonUp)[button] = true;
            }
            _buttonHeld[button] = held;
        }

        /// <summary>
        /// Host-facing: an axis value (such as "Mouse X") for the coming frame only.
        /// </summary>
        public static void SetAxis(string axisName, float value)
        {
            _axes[axisName] = value;
        }

        internal static void EndFrame()
        {
            _down.Clear();
            _up.Clear();
            Array.Clear(_buttonDown, 0, 3);
            Array.Clear(_buttonUp, 0, 3);
            _axes.Clear();
        }

        internal static void Reset()
        {
            EndFrame();
            _held.Clear();
            Array.Clear(_buttonHeld, 0, 3);
        }
    }

    public enum CursorLockMode
    {
        None, Locked
    }

    public static class Cursor
    {
        public static CursorLockMode lockState;
        public static bool visible = true;
    }

    public struct Resolution
    {
        public int width;
        public int height;
    }

    public static class Screen
    {
        public static Resolution[] resolutions =
        {
            new Resolution { width = 1280, height = 720 },
            new Resolution { width = 1920, height = 1080 }
        };
        public static Resolution currentResolution = resolutions[1];
        public static int width = 1920;
        public static int height = 1080;
        public static bool fullScreen = true;

        /// <summary>
        /// Width, height and fullScreen change at once here. Unity applies a resolution switch only
        /// when the current frame is finished.
        /// </summary>
        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width;
            Screen.height = height;
            fullScreen = fullscreen;
        }
    }

    public static class QualitySettings
    {
        static int _level = 2;

        public static string[] names = { "Low", "Medium", "High" };

        public static int GetQualityLevel() => _level;

        /// <summary>
        /// applyExpensiveChanges is ignored here. Unity uses it to decide whether costly changes
        /// such as anti-aliasing are applied.
        /// </summary>
        public static void SetQualityLevel(int index, bool applyExpensiveChanges = true)
        {
            _level = index;
        }
    }

    public static class Application
    {
        public static string persistentDataPath = ".";
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogError(object message) => Console.WriteLine("Error: " + message);
        public static void LogException(Exception exception) => Console.WriteLine("Exception: " + exception);
    }

    public class TextAsset : Object
    {
        public string text;
    }

    public static class Resources
    {
        static readonly Dictionary<string, Object> _registered = new Dictionary<string, Object>();

        /// <summary>
        /// Host-facing: makes a prefab loadable under the path.
        /// </summary>
        public static void Register(string path, Object asset)
        {
            _registered[path] = asset;
        }

        internal static void Reset()
        {
            _registered.Clear();
        }

        public static Object Load(string path)
        {
            if (_registered.TryGetValue(path, out Object asset))
            {
                return asset;
            }
            string folder = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path) ?? "");
            if (Directory.Exists(folder))
            {
                foreach (string file in Directory.GetFiles(folder, Path.GetFileName(path) + ".*"))
                {
                    return new TextAsset { name = path, text = File.ReadAllText(file) };
                }
            }
            return null;
        }

        public static T Load<T>(string path) where T : Object
        {
            Object asset = Load(path);
            return asset as T ?? (asset as GameObject)?.GetComponent<T>();
        }
    }
}
