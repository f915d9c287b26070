// Stand-in for Unity's ParticleSystem, Animator and CanvasGroup: the state the scripts set, no simulation or animation.
namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        [SerializeField] bool m_PlayOnAwake = true;
        [SerializeField] float m_EmissionRate = 10f;
        [SerializeField] float m_StartSpeed = 5f;
        [SerializeField] float m_StartSize = 1f;
        bool touched, playing;   // Play/Stop called; until then playOnAwake decides

        public bool isPlaying { get { return gameObject.activeInHierarchy && (touched ? playing : m_PlayOnAwake); } }

        public float emissionRate { get { return m_EmissionRate; } set { m_EmissionRate = value; } }
        public float startSpeed { get { return m_StartSpeed; } set { m_StartSpeed = value; } }
        public float startSize { get { return m_StartSize; } set { m_StartSize = value; } }

        public void Play() { touched = true; playing = true; }
        public void Stop() { touched = true; playing = false; }
    }

    public class Animator : Behaviour
    {
        /// <summary>Host-facing: the state last asked for with Play.</summary>
        public string CurrentState { get; private set; }

        public void Play(string stateName)
        {
            CurrentState = stateName;
        }
    }

    public class CanvasGroup : Behaviour
    {
        [SerializeField] float m_Alpha = 1f;
        [SerializeField] bool m_Interactable = true;
        [SerializeField] bool m_BlocksRaycasts = true;

        /// <summary>Clamped to 0..1 as in Unity.</summary>
        public float alpha { get { return m_Alpha; } set { m_Alpha = System.Math.Clamp(value, 0f, 1f); } }
        public bool interactable { get { return m_Interactable; } set { m_Interactable = value; } }
        public bool blocksRaycasts { get { return m_BlocksRaycasts; } set { m_BlocksRaycasts = value; } }
    }
}
