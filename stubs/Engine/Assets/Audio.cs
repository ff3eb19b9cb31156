// Stand-in for UnityEngine.AudioClip, AudioSource, AudioListener (Unity engine): clips with lengths from WAV headers, sources that "play" for a clip's length of simulated time, no sound.
using System;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public enum AudioType { WAV = 20 }

    public sealed class AudioClip : Object
    {
        internal int m_Samples, m_Frequency = 44100;
        public float length => m_Frequency > 0 ? (float)m_Samples / m_Frequency : 0f;

        internal static AudioClip Create(string name, int lengthSamples, int frequency)
        {
            return new AudioClip { name = name, m_Samples = lengthSamples, m_Frequency = frequency };
        }

        // Reads the RIFF/WAVE header (fmt and data chunks); null when the bytes are not a WAV file.
        internal static AudioClip FromWav(string name, byte[] b)
        {
            if (b == null || b.Length < 12 || Encoding.ASCII.GetString(b, 0, 4) != "RIFF" || Encoding.ASCII.GetString(b, 8, 4) != "WAVE") return null;
            int channels = 1, rate = 0, bits = 16, data = -1;
            for (int p = 12; p + 8 <= b.Length;)
            {
                string id = Encoding.ASCII.GetString(b, p, 4); int size = BitConverter.ToInt32(b, p + 4);
                if (id == "fmt " && p + 24 <= b.Length) { channels = BitConverter.ToInt16(b, p + 10); rate = BitConverter.ToInt32(b, p + 12); bits = BitConverter.ToInt16(b, p + 22); }
                else if (id == "data") { data = Math.Min(size < 0 ? int.MaxValue : size, b.Length - p - 8); break; }
                p += 8 + size + (size & 1);
            }
            if (rate <= 0 || data < 0) return null;
            int frame = Math.Max(1, channels * Math.Max(1, bits / 8));
            return Create(name, data / frame, rate);
        }
    }

    public class AudioListener : Behaviour { }

    public class AudioSource : Behaviour
    {
        // Playback runs on simulated time.
        [NonSerialized] double m_Start = double.NaN, m_OneShotEnd = double.NegativeInfinity;
        public AudioClip clip { get; set; }
        /// <summary>
        /// volume, spatialBlend and panStereo keep any value here, whereas Unity clamps volume and
        /// spatialBlend to 0 to 1 and panStereo to -1 to 1.
        /// </summary>
        public float volume { get; set; } = 1f;
        public bool loop { get; set; }
        public bool playOnAwake { get; set; } = true;
        public float spatialBlend { get; set; }
        public float panStereo { get; set; }

        static double Now => Time.s_Time;

        public bool isPlaying
        {
            get
            {
                if (!isActiveAndEnabled) return false;
                if (m_OneShotEnd > Now) return true;
                if (double.IsNaN(m_Start) || clip == null) return false;
                return loop || Now - m_Start < clip.length;
            }
        }

        public float time
        {
            get
            {
                if (double.IsNaN(m_Start) || clip == null || clip.length <= 0) return 0f;
                double t = Now - m_Start;
                return (float)(loop ? t % clip.length : Math.Min(t, clip.length));
            }
        }

        public void Play() { m_Start = Now; }
        public void Stop() { m_Start = double.NaN; m_OneShotEnd = double.NegativeInfinity; }
        public void PlayOneShot(AudioClip clip)
        {
            if (clip == null) return;
            m_OneShotEnd = Math.Max(m_OneShotEnd, Now + clip.length);
        }

        // No sound is mixed, so the output is silence.
        public void GetOutputData(float[] samples, int channel) { if (samples != null) Array.Clear(samples, 0, samples.Length); }
    }
}
