// Stands in for Unity's audio (AudioSource, AudioClip, Microphone): sources keep clip, volume and play state; nothing is heard.
namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        float[] data = new float[0];   // interleaved samples (silence unless SetData wrote some)

        public int channels { get; private set; } = 1;
        public int frequency { get; private set; } = 44100;
        public int samples { get { return data.Length / channels; } }
        public float length { get { return frequency > 0 ? (float)samples / frequency : 0f; } }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            var c = new AudioClip { name = name ?? "", channels = System.Math.Max(1, channels), frequency = frequency };
            c.data = new float[System.Math.Max(0, lengthSamples) * c.channels];
            return c;
        }

        public bool GetData(float[] data, int offsetSamples)
        {
            if (data == null) return false;
            int from = offsetSamples * channels, n = System.Math.Max(0, System.Math.Min(data.Length, this.data.Length - from));
            System.Array.Copy(this.data, from, data, 0, n);
            return true;
        }

        public bool SetData(float[] data, int offsetSamples)
        {
            if (data == null) return false;
            int from = offsetSamples * channels, n = System.Math.Max(0, System.Math.Min(data.Length, this.data.Length - from));
            System.Array.Copy(data, 0, this.data, from, n);
            return true;
        }
    }

    public sealed class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public bool mute { get; set; }
        public bool loop { get; set; }
        /// <summary>Set by Play, cleared by Stop.</summary>
        public bool isPlaying { get; private set; }
        /// <summary>The clip last given to PlayOneShot.</summary>
        internal AudioClip lastOneShot;

        /// <summary>
        /// isPlaying stays true until Stop, even for a clip that doesn't loop, unlike Unity, where
        /// it turns false when the clip ends.
        /// </summary>
        public void Play() { isPlaying = clip != null; }
        public void Stop() { isPlaying = false; }
        public void PlayOneShot(AudioClip clip) { lastOneShot = clip; }
    }

    /// <summary>No recording device exists here.</summary>
    public static class Microphone
    {
        static string recording;

        public static string[] devices { get { return new string[0]; } }

        public static AudioClip Start(string deviceName, bool loop, int lengthSec, int frequency)
        {
            recording = deviceName ?? "";
            return AudioClip.Create("Microphone", lengthSec * frequency, 1, frequency, false);
        }

        public static void End(string deviceName) { recording = null; }

        /// <summary>
        /// Ignores the device name: true for any name after Start and before End, unlike Unity,
        /// which asks about that device.
        /// </summary>
        public static bool IsRecording(string deviceName) { return recording != null; }
    }
}
