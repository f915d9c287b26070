// Stand-in for Unity's AudioMixer and AudioMixerSnapshot: a mixer only remembers which snapshot it moved to.
namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        /// <summary>Host-facing ctor (Unity makes mixers in the editor).</summary>
        public AudioMixer() { }

        /// <summary>Host-facing: the snapshot last transitioned to.</summary>
        public AudioMixerSnapshot CurrentSnapshot { get; internal set; }
    }

    public class AudioMixerSnapshot : Object
    {
        public AudioMixerSnapshot(AudioMixer mixer, string name)
        {
            audioMixer = mixer;
            this.name = name;
        }

        public AudioMixer audioMixer { get; }

        /// <summary>Makes this the mixer's current snapshot (at once; no fade is modelled).</summary>
        public void TransitionTo(float timeToReach)
        {
            if (audioMixer != null) audioMixer.CurrentSnapshot = this;
        }
    }
}
