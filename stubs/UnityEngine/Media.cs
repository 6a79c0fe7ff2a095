// Stand-in for Unity's rendering, audio, animation, video and scene-management types, which cannot be
// had here. No output device: textures decode with StbImageSharp, audio sources and the animator only
// keep their state, the video player advances its frame while playing.
using System;
using System.Collections.Generic;
using StbImageSharp;

namespace UnityEngine
{
    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }

        /// <summary>Decodes PNG or JPEG bytes; false for bytes that are no image.</summary>
        public bool LoadImage(byte[] data)
        {
            try
            {
                // Only the decoded width and height are kept and the pixels are dropped, whereas
                // Unity's LoadImage loads the pixels into the texture.
                var image = ImageResult.FromMemory(data, ColorComponents.RedGreenBlueAlpha);
                width = image.Width;
                height = image.Height;
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }

    public class Sprite : Object
    {
        /// <summary>
        /// Texture, rect and pivot are ignored and an empty sprite is returned, unlike Unity, whose
        /// sprite shows that part of the texture around that pivot.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite();
    }

    public class Camera : Behaviour { }

    public class Canvas : Behaviour
    {
        public int sortingOrder;
        public bool overrideSorting;
        public Camera worldCamera;
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha = 1f;
        public bool interactable = true;
        public bool blocksRaycasts = true;
    }

    public class AudioClip : Object
    {
        public float length { get; private set; }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            new AudioClip { name = name, length = lengthSamples / (float)frequency };
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public bool loop;
        public bool playOnAwake = true;
        public float spatialBlend;
        public Audio.AudioMixerGroup outputAudioMixerGroup;
        [NonSerialized] public AudioClip lastOneShot;
        [NonSerialized] float startedAt = -1f;

        public bool isPlaying => clip != null && startedAt >= 0 && (loop || Time.time - startedAt < clip.length);

        public void Play() => startedAt = Time.time;

        public void Stop() => startedAt = -1f;

        public void PlayOneShot(AudioClip oneShot, float volumeScale) => lastOneShot = oneShot;
    }

    public struct AnimatorStateInfo
    {
        public float length { get; internal set; }
    }

    public class Animator : Behaviour
    {
        public readonly List<string> triggers = new List<string>();
        /// <summary>Length in seconds of the state being played; set by the scene.</summary>
        public float stateLength;

        public void SetTrigger(string name) => triggers.Add(name);

        /// <summary>
        /// layerIndex is ignored and every layer reports stateLength, unlike Unity, which gives the
        /// state of the layer asked for.
        /// </summary>
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo { length = stateLength };
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixerGroup : Object { }

    public class AudioMixer : Object
    {
        public readonly Dictionary<string, float> values = new Dictionary<string, float>();

        /// <summary>
        /// Any name is stored and true is always returned, unlike Unity, which returns false when
        /// the mixer exposes no parameter of that name.
        /// </summary>
        public bool SetFloat(string name, float value) { values[name] = value; return true; }
    }
}

namespace UnityEngine.Video
{
    public class VideoPlayer : MonoBehaviour
    {
        public ulong frameCount = 300;
        public float frameRate = 30f;
        [NonSerialized] double position;
        [NonSerialized] bool playing;

        public bool isPlaying => playing;

        public long frame { get => (long)position; set => position = Math.Clamp(value, 0L, (long)frameCount); }

        public void Play() => playing = true;

        public void Pause() => playing = false;

        void Update()
        {
            if (!playing) return;
            position += frameRate * Time.unscaledDeltaTime;
            if (position >= frameCount) position = 0;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        internal readonly SceneData data;
        internal Scene(SceneData data) { this.data = data; }
        public string name => data?.name;
        public bool isLoaded => data != null && data.loaded;
        public bool IsValid() => isLoaded;
    }

    public static class SceneManager
    {
        public static Scene GetActiveScene() => Engine.GetActiveScene();
        public static Scene GetSceneByName(string name) => Engine.GetSceneByName(name);
        public static bool SetActiveScene(Scene scene) => Engine.SetActiveScene(scene);
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode = LoadSceneMode.Single) => Engine.LoadSceneAsync(sceneName, mode);
        public static AsyncOperation UnloadSceneAsync(string sceneName) => Engine.UnloadSceneAsync(sceneName);
    }
}
