// Stand-in for the Unity engine's assets, animation, sound and rendering (UnityEngine). Nothing is
// drawn or heard: each keeps what the scripts set, so the start and the tests can read it.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Sprite : Object { }
    public class AudioClip : Object { }

    public class TextAsset : Object
    {
        public string text;
    }

    public class Material : Object
    {
        public Color color = Color.white;

        public void SetColor(string name, Color value)
        {
            if (name == "_Color")
                color = value;
        }
    }

    public class MeshRenderer : Behaviour
    {
        Material given;

        /// <summary>The material the scene gave it, else one of its own made on first use.</summary>
        public Material material
        {
            get => given ??= new Material();
            set => given = value;
        }
    }

    public class SpriteRenderer : Behaviour
    {
        public Sprite sprite;
    }

    public class Animator : Behaviour
    {
        // Made on first use, so that the copies of a prefab do not share them.
        public Dictionary<string, float> floats;
        public List<string> triggers;

        public void SetFloat(string name, float value) => (floats ??= new Dictionary<string, float>())[name] = value;
        public void SetTrigger(string name) => (triggers ??= new List<string>()).Add(name);
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float pitch = 1;

        public void Play() { }
    }

    public static class AudioListener
    {
        public static float volume = 1;
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying;

        public void Play() => isPlaying = true;
    }
}
