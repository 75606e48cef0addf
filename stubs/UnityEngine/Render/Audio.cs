// Stands in for Unity's AudioSource, AudioClip and the audio filters: values held, nothing played.
namespace UnityEngine
{
    public class AudioClip : Object
    {
        // Seconds; set by whoever makes the clip (an asset in Unity).
        public float length { get; set; }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public bool loop { get; set; }
        public float time { get; set; }

        public void Pause() { }
        public void Stop() { time = 0f; }
    }

    public class AudioLowPassFilter : Behaviour
    {
        public float cutoffFrequency { get; set; } = 5000f;
    }

    public class AudioHighPassFilter : Behaviour
    {
        public float cutoffFrequency { get; set; } = 5000f;
    }

    public class AudioChorusFilter : Behaviour
    {
    }

    public enum AudioReverbPreset { User = 27 }

    public class AudioReverbFilter : Behaviour
    {
        public AudioReverbPreset reverbPreset { get; set; } = AudioReverbPreset.User;
        public float dryLevel { get; set; }
        public float room { get; set; }
        public float roomHF { get; set; }
        public float roomLF { get; set; }
        public float reverbLevel { get; set; }
    }
}
