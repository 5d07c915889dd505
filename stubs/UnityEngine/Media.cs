// Stand-in for the Unity engine's media and rendering holders (AudioClip, AudioSource,
// AudioMixerGroup, ParticleSystem, Camera, Texture, Sprite, Material): the engine is not available
// here. Nothing is heard or drawn; a playing source reports isPlaying until its clip's length has
// passed.
namespace UnityEngine
{
    public class AudioClip : Object
    {
        /// <summary>
        /// Seconds; the host gives each placeholder clip a length.
        /// </summary>
        public float length;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public bool loop;
        public Audio.AudioMixerGroup outputAudioMixerGroup;

        float _startTime = float.MinValue;
        bool _playing;

        public bool isPlaying => _playing && (loop || (clip != null && Time.unscaledTime < _startTime + clip.length));

        public void Play()
        {
            _playing = true;
            _startTime = Time.unscaledTime;
        }

        public void Stop()
        {
            _playing = false;
        }
    }

    public class ParticleSystem : Component
    {
        public float duration = 1f;
        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = true;
        }

        public void Stop()
        {
            isPlaying = false;
        }
    }

    public class Camera : Behaviour
    {
    }

    public class Texture : Object
    {
    }

    public class Texture2D : Texture
    {
    }

    public class Sprite : Object
    {
    }

    public class Material : Object
    {
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixerGroup : Object
    {
    }
}
