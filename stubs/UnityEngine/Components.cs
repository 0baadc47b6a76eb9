// A stand-in for the Unity engine: physics, sound, light, pictures and texts kept as plain state,
// the log, time, scenes and quitting.
using System;

namespace UnityEngine
{
    public class Rigidbody : Component
    {
        public bool isKinematic;
        public bool useGravity = true;

        /// <summary>
        /// This does nothing here, while Unity applies the force to the body.
        /// </summary>
        public void AddForce(Vector3 force, ForceMode mode) { }
    }

    public enum ForceMode { Impulse }

    public class AudioClip : Object { }

    public enum AudioRolloffMode { Linear }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public bool playOnAwake = true;
        public float spatialBlend;
        public AudioRolloffMode rolloffMode;
        public float minDistance = 1f;
        public float maxDistance = 500f;
        public float volume = 1f;
        public bool isPlaying { get; private set; }

        /// <summary>
        /// Here isPlaying stays true until Stop, while in Unity it turns false when a clip that
        /// does not loop reaches its end.
        /// </summary>
        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
        public void PlayOneShot(AudioClip clip) { }
    }

    public class Light : Behaviour
    {
        public float intensity = 1f;
    }

    public class Texture : Object { }

    public static class RenderSettings
    {
        public static Color ambientLight;
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogWarning(object message) { Console.WriteLine(message); }
        public static void LogError(object message) { Console.WriteLine(message); }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float timeScale = 1f;
    }

    public static class Application
    {
        public static void Quit() { Host.QuitRequested = true; }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>
        /// The scene changes at the end of the frame; the last name asked for wins.
        /// </summary>
        public static void LoadScene(string sceneName) { Host.pendingScene = sceneName; }
    }
}

namespace UnityEngine.UI
{
    public class RawImage : Behaviour
    {
        public Texture texture;
        public Color color = new Color { r = 1f, g = 1f, b = 1f, a = 1f };
    }
}

namespace TMPro
{
    public class TextMeshPro : UnityEngine.Behaviour
    {
        public string text;
    }

    public class TextMeshProUGUI : UnityEngine.Behaviour
    {
        public string text;
    }
}
