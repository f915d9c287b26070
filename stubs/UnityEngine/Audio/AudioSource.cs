// Stand-in for Unity's AudioSource: a playhead over the clip (advanced each frame) and a real FFT spectrum; no sound is made.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum FFTWindow { Rectangular, Triangle, Hamming, Hanning, Blackman, BlackmanHarris }

    public class AudioSource : Behaviour
    {
        // Sources playing now; membership is the playing state (a clone made by Instantiate is not in it).
        static readonly HashSet<AudioSource> playing = new HashSet<AudioSource>(ReferenceEqualityComparer.Instance);

        [SerializeField] AudioClip m_Clip;
        [SerializeField] bool m_Loop;
        float m_Time;

        /// <summary>Giving a playing source another clip stops it, as in Unity.</summary>
        public AudioClip clip
        {
            get { return m_Clip; }
            set { if (!ReferenceEquals(value, m_Clip)) { Stop(); m_Clip = value; } }
        }
        public bool loop { get { return m_Loop; } set { m_Loop = value; } }
        public bool isPlaying { get { return playing.Contains(this) && Audible; } }

        bool Audible { get { return this != null && enabled && gameObject.activeInHierarchy; } }

        public void Play()
        {
            if (!enabled || !gameObject.activeInHierarchy)
            {
                Debug.LogWarning("Can not play a disabled audio source");
                return;
            }
            m_Time = 0;
            if (m_Clip == null) return;
            playing.Add(this);
        }

        public void Stop()
        {
            m_Time = 0;
            playing.Remove(this);
        }

        /// <summary>Once a frame (EngineHost.FrameEndHooks): playing sources move on by the unscaled frame time.</summary>
        internal static void AdvancePlayheads()
        {
            float dt = Time.unscaledDeltaTime;
            foreach (AudioSource s in new List<AudioSource>(playing))
            {
                if (!s.Audible || s.m_Clip == null) { playing.Remove(s); continue; }   // disabled or gone: stopped
                s.m_Time += dt;
                float len = s.m_Clip.length;
                if (s.m_Time < len) continue;
                if (s.m_Loop) s.m_Time %= len;
                else s.Stop();
            }
        }

        internal static void ClearPlaying() { playing.Clear(); }

        /// <summary>
        /// Magnitude spectrum of the 2*N clip samples from the playhead on (N = samples.Length, a power of two
        /// from 64 to 8192), windowed, N bins. Scaled so a sine of amplitude A in a bin reads about A/2 there.
        /// All zeros when not playing.
        /// </summary>
        public void GetSpectrumData(float[] samples, int channel, FFTWindow window)
        {
            int n = samples.Length;
            if (n < 64 || n > 8192 || (n & (n - 1)) != 0)
                throw new System.ArgumentException("Length of the spectrum array must be a power of two between 64 and 8192");
            System.Array.Clear(samples);
            if (!isPlaying || m_Clip == null) return;

            int m = 2 * n, frames = m_Clip.samples, ch = System.Math.Abs(channel) % m_Clip.channels;
            var re = new double[m];
            var im = new double[m];
            long start = (long)(m_Time * m_Clip.frequency);
            double windowSum = 0;
            for (int i = 0; i < m; i++)
            {
                double w = Window(window, i, m);
                windowSum += w;
                long frame = start + i;
                if (frame >= frames)
                {
                    if (!m_Loop) continue;     // past the end: silence
                    frame %= frames;
                }
                re[i] = m_Clip.Sample((int)frame, ch) * w;
            }
            Fft(re, im);
            double scale = 1.0 / windowSum;
            for (int k = 0; k < n; k++)
                samples[k] = (float)(System.Math.Sqrt(re[k] * re[k] + im[k] * im[k]) * scale);
        }

        static double Window(FFTWindow window, int i, int m)
        {
            double x = 2 * System.Math.PI * i / (m - 1);
            switch (window)
            {
                case FFTWindow.Triangle: return 1 - System.Math.Abs((i - (m - 1) / 2.0) / (m / 2.0));
                case FFTWindow.Hamming: return 0.54 - 0.46 * System.Math.Cos(x);
                case FFTWindow.Hanning: return 0.5 - 0.5 * System.Math.Cos(x);
                case FFTWindow.Blackman: return 0.42 - 0.5 * System.Math.Cos(x) + 0.08 * System.Math.Cos(2 * x);
                case FFTWindow.BlackmanHarris:
                    return 0.35875 - 0.48829 * System.Math.Cos(x) + 0.14128 * System.Math.Cos(2 * x) - 0.01168 * System.Math.Cos(3 * x);
                default: return 1;
            }
        }

        /// <summary>In-place iterative radix-2 FFT (length a power of two).</summary>
        static void Fft(double[] re, double[] im)
        {
            int n = re.Length;
            for (int i = 1, j = 0; i < n; i++)
            {
                int bit = n >> 1;
                for (; (j & bit) != 0; bit >>= 1) j ^= bit;
                j ^= bit;
                if (i < j)
                {
                    (re[i], re[j]) = (re[j], re[i]);
                    (im[i], im[j]) = (im[j], im[i]);
                }
            }
            for (int len = 2; len <= n; len <<= 1)
            {
                double ang = -2 * System.Math.PI / len;
                double wr = System.Math.Cos(ang), wi = System.Math.Sin(ang);
                for (int i = 0; i < n; i += len)
                {
                    double cr = 1, ci = 0;
                    for (int k = 0; k < len / 2; k++)
                    {
                        int a = i + k, b = a + len / 2;
                        double tr = re[b] * cr - im[b] * ci, ti = re[b] * ci + im[b] * cr;
                        re[b] = re[a] - tr; im[b] = im[a] - ti;
                        re[a] += tr; im[a] += ti;
                        double nr = cr * wr - ci * wi;
                        ci = cr * wi + ci * wr;
                        cr = nr;
                    }
                }
            }
        }
    }
}
