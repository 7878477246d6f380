// Stand-in for the Unity engine's plain types and services: time, input, Debug, Application,
// Screen, SystemInfo, Mathf, Random, vectors, colours, attributes, blank assets (Sprite, Material,
// AudioClip, textures), AudioSource, Resources (nothing is packed) and SceneManager.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Time
    {
        internal static double now;

        public static float deltaTime { get; private set; }
        public static float time { get { return (float)now; } }
        /// <summary>
        /// realtimeSinceStartup is the same simulated clock as time in this stub, moved only by
        /// frames; in Unity it follows real elapsed time.
        /// </summary>
        public static float realtimeSinceStartup { get { return (float)now; } }
        public static int frameCount { get; private set; }

        internal static void Advance(float dt)
        {
            deltaTime = dt;
            now += dt;
            frameCount++;
        }

        internal static void Reset()
        {
            now = 0;
            deltaTime = 0;
            frameCount = 0;
        }
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public enum KeyCode { None = 0, Escape = 27 }

    public struct Touch
    {
        public int fingerId;
        public Vector2 position;
        public TouchPhase phase;
    }

    public static class Input
    {
        public static int touchCount { get { return EngineHost.touches.Count; } }
        /// <summary>
        /// Gives the first touch's position, or zero with no touch, in this stub, whereas Unity
        /// reports the mouse pointer's position.
        /// </summary>
        public static Vector3 mousePosition { get { return touchCount > 0 ? (Vector3)EngineHost.touches[0].position : Vector3.zero; } }

        public static Touch GetTouch(int index)
        {
            return EngineHost.touches[index];
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return EngineHost.keysDown.Contains(key);
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Write(Convert.ToString(message), false);
        }

        public static void LogWarning(object message)
        {
            Write("Warning: " + message, false);
        }

        public static void LogError(object message)
        {
            Write("Error: " + message, true);
        }

        public static void LogException(Exception exception)
        {
            Write(exception.GetType().Name + ": " + exception.Message + "\n" + exception.StackTrace, true);
        }

        static void Write(string line, bool error)
        {
            EngineHost.Logs.Add(line);
            if (error) EngineHost.Errors.Add(line);
            if (!EngineHost.Quiet) Console.WriteLine(line);
        }
    }

    public enum RuntimePlatform { OSXPlayer = 1, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }

    public static class Application
    {
        public static int targetFrameRate = 60;
        /// <summary>
        /// platform is always LinuxPlayer and isEditor always false in this stub, whatever machine
        /// runs it.
        /// </summary>
        public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
        public static bool isEditor { get { return false; } }

        // No browser here: the address is logged.
        public static void OpenURL(string url)
        {
            Debug.Log("OpenURL: " + url);
        }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
    }

    public static class Screen
    {
        public static int sleepTimeout = -2;
    }

    public static class SystemInfo
    {
        public static string operatingSystem { get { return Environment.OSVersion.ToString(); } }
    }

    public static class Mathf
    {
        public static float Ceil(float f)
        {
            return (float)Math.Ceiling(f);
        }
    }

    public static class Random
    {
        static System.Random random = new System.Random();

        public static void InitState(int seed)
        {
            random = new System.Random(seed);
        }

        // max is excluded.
        public static int Range(int min, int max)
        {
            return min >= max ? min : random.Next(min, max);
        }

        // max is included.
        public static float Range(float min, float max)
        {
            return min + (max - min) * (float)(random.Next(0, int.MaxValue) / (double)(int.MaxValue - 1));
        }
    }

    public struct Vector2
    {
        public float x, y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public static implicit operator Vector2(Vector3 v) { return new Vector2(v.x, v.y); }
        public static implicit operator Vector3(Vector2 v) { return new Vector3(v.x, v.y, 0); }
        public static Vector2 operator +(Vector2 a, Vector2 b) { return new Vector2(a.x + b.x, a.y + b.y); }
        public static Vector2 operator -(Vector2 a, Vector2 b) { return new Vector2(a.x - b.x, a.y - b.y); }
        public static bool operator ==(Vector2 a, Vector2 b) { return (Vector3)a == (Vector3)b; }
        public static bool operator !=(Vector2 a, Vector2 b) { return !(a == b); }
        public override bool Equals(object other) { return other is Vector2 v && this == v; }
        public override int GetHashCode() { return x.GetHashCode() ^ y.GetHashCode() << 2; }
        public override string ToString() { return string.Format("({0:F1}, {1:F1})", x, y); }
        public string ToString(string format) { return "(" + x.ToString(format) + ", " + y.ToString(format) + ")"; }
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public Vector3(float x, float y) : this(x, y, 0)
        {
        }

        public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
        public static Vector3 one { get { return new Vector3(1, 1, 1); } }

        public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
        public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
        public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }

        public static bool operator ==(Vector3 a, Vector3 b)
        {
            Vector3 d = a - b;
            return d.x * d.x + d.y * d.y + d.z * d.z < 1e-10f;
        }

        public static bool operator !=(Vector3 a, Vector3 b) { return !(a == b); }
        public override bool Equals(object other) { return other is Vector3 v && this == v; }
        public override int GetHashCode() { return x.GetHashCode() ^ y.GetHashCode() << 2 ^ z.GetHashCode() >> 2; }
        public override string ToString() { return string.Format("({0:F1}, {1:F1}, {2:F1})", x, y, z); }
        public string ToString(string format) { return "(" + x.ToString(format) + ", " + y.ToString(format) + ", " + z.ToString(format) + ")"; }
    }

    public struct Rect
    {
        public float x, y, width, height;

        public Rect(float x, float y, float width, float height)
        {
            this.x = x;
            this.y = y;
            this.width = width;
            this.height = height;
        }
    }

    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public Color(float r, float g, float b) : this(r, g, b, 1)
        {
        }

        public static Color red { get { return new Color(1, 0, 0, 1); } }
        public static Color white { get { return new Color(1, 1, 1, 1); } }

        public static implicit operator Color(Color32 c) { return new Color(c.r / 255f, c.g / 255f, c.b / 255f, c.a / 255f); }
        public override string ToString() { return string.Format("RGBA({0:F3}, {1:F3}, {2:F3}, {3:F3})", r, g, b, a); }
    }

    public struct Color32
    {
        public byte r, g, b, a;

        public Color32(byte r, byte g, byte b, byte a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public static implicit operator Color32(Color c)
        {
            // Channels are not clamped here, whereas Unity clamps each one to 0..1 before scaling
            // it to 0..255.
            return new Color32((byte)Math.Round(c.r * 255), (byte)Math.Round(c.g * 255), (byte)Math.Round(c.b * 255), (byte)Math.Round(c.a * 255));
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class HeaderAttribute : Attribute
    {
        public readonly string header;

        public HeaderAttribute(string header)
        {
            this.header = header;
        }
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class SpaceAttribute : Attribute
    {
    }

    // Art and sound are not here: each is a blank placeholder with a name.
    public class Sprite : Object
    {
    }

    public class Material : Object
    {
    }

    public class AudioClip : Object
    {
    }

    public class TextAsset : Object
    {
        /// <summary>
        /// text is always null in this stub; in Unity it holds the asset's contents.
        /// </summary>
        public string text { get { return null; } }
    }

    public enum TextureFormat { ARGB32 = 5 }

    public class Texture2D : Object
    {
        public Texture2D(int width, int height, TextureFormat format, bool mipChain)
        {
        }

        public Texture2D(int width, int height, TextureFormat format, bool mipChain, bool linear)
        {
        }

        /// <summary>
        /// The data is ignored and its size is not checked against the texture, unlike Unity, which
        /// fills the texture from it.
        /// </summary>
        public void LoadRawTextureData(byte[] data)
        {
        }

        public void Apply()
        {
        }

        public bool LoadImage(byte[] data)
        {
            // No image is decoded: the answer is always false, where Unity decodes PNG or JPG data
            // and returns true on success.
            return false;
        }
    }

    public class AssetBundle : Object
    {
        public static AssetBundle LoadFromMemory(byte[] binary)
        {
            // Always null here, so no bundle ever loads; Unity loads one from the bytes.
            return null;
        }

        public string[] GetAllAssetNames()
        {
            return new string[0];
        }

        public Object LoadAsset(string name)
        {
            return null;
        }
    }

    // Nothing is packed into the build: every load finds nothing.
    public static class Resources
    {
        public static T Load<T>(string path) where T : Object
        {
            return null;
        }

        public static Object Load(string path)
        {
            return null;
        }
    }

    // No speaker here: the source keeps what it was asked to play.
    public class AudioSource : Behaviour
    {
        public bool mute;
        public bool isPlaying;
        public AudioClip lastOneShot;

        public void Play()
        {
            // isPlaying stays true once set, even with no clip, whereas in Unity it turns false
            // when the clip ends.
            isPlaying = true;
        }

        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            // volumeScale is ignored and nothing is heard; only the clip is recorded.
            lastOneShot = clip;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        // The host builds the scene after the current frame.
        public static void LoadScene(string sceneName)
        {
            EngineHost.RequestScene(sceneName);
        }
    }
}
