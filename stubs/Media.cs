// Stand-in for Unity, which is not rebuilt: audio, materials and timelines that the PELDATOR
// scripts call. Sound and art are blank: a clip has a name and a length, no data.
using System.Collections.Generic;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length { get; private set; }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) => new AudioClip { name = name, length = (float)lengthSamples / frequency };
    }

    /// <summary>
    /// Plays until the clip's length has passed in real time, whatever the time scale.
    /// </summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        private bool playing;
        private float startedAt;

        public bool isPlaying => playing && clip != null && Player.realTime - startedAt < clip.length;

        public void Play()
        {
            Player.Print("♪ " + clip?.name);
            playing = true;
            startedAt = Player.realTime;
        }

        public void Stop()
        {
            playing = false;
        }

        /// <summary>
        /// Resumes only a paused source, and nothing here pauses one, so it leaves the source as
        /// it is.
        /// </summary>
        public void UnPause()
        {
        }
    }

    public class Material : Object
    {
        private readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();

        public Material()
        {
        }

        public Material(Material source)
        {
            name = source.name;
            colors = new Dictionary<string, Color>(source.colors);
        }

        public Color GetColor(string name) => colors.GetValueOrDefault(name);

        public void SetColor(string name, Color value)
        {
            if (!colors.TryGetValue(name, out Color old) || !old.Equals(value))
            {
                Player.Print($"{this.name} {name}: {value}");
            }
            colors[name] = value;
        }
    }

    public class Renderer : Component
    {
        public Material sharedMaterial;
        private Material instance;

        /// <summary>
        /// This renderer's own copy of the shared material, named after its object.
        /// </summary>
        public Material material => instance ??= new Material(sharedMaterial) { name = gameObject.name };

        internal override void ResetClone()
        {
            instance = null;
        }
    }
}

namespace UnityEngine.Playables
{
    public class PlayableAsset : ScriptableObject
    {
    }

    public class PlayableDirector : Behaviour
    {
        public PlayableAsset playableAsset;

        public void Play() => Player.Print("▶ " + playableAsset?.name);
    }
}
