// Stand-in for Unity's AudioClip: interleaved float samples held in memory (the host makes a tone).
namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        float[] data = new float[0];
        int m_Samples, m_Channels = 1, m_Frequency = 44100;

        AudioClip() { }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            if (lengthSamples <= 0 || channels <= 0 || frequency <= 0)
                throw new System.ArgumentException("AudioClip.Create: length, channels and frequency must be positive");
            return new AudioClip
            {
                name = name,
                m_Samples = lengthSamples,
                m_Channels = channels,
                m_Frequency = frequency,
                data = new float[lengthSamples * channels],
            };
        }

        /// <summary>Sample frames per channel.</summary>
        internal int samples { get { return m_Samples; } }
        internal int channels { get { return m_Channels; } }
        internal int frequency { get { return m_Frequency; } }
        /// <summary>Seconds.</summary>
        internal float length { get { return (float)m_Samples / m_Frequency; } }

        /// <summary>Writes interleaved samples from frame offsetSamples on, wrapping at the end as Unity does.</summary>
        public bool SetData(float[] data, int offsetSamples)
        {
            if (data == null || this.data.Length == 0) return false;
            int start = offsetSamples * m_Channels;
            for (int i = 0; i < data.Length; i++) this.data[(start + i) % this.data.Length] = data[i];
            return true;
        }

        internal float Sample(int frame, int channel) { return data[frame * m_Channels + channel]; }
    }
}
