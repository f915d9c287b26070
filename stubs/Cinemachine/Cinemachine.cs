// Stand-in for Cinemachine 2.x: camera components holding the fields the game sets; no camera logic.
using UnityEngine;

namespace Cinemachine
{
    public abstract class CinemachineVirtualCameraBase : MonoBehaviour
    {
        [SerializeField] int m_Priority = 10;
        [SerializeField] Transform m_LookAt;
        [SerializeField] Transform m_Follow;

        public int Priority { get { return m_Priority; } set { m_Priority = value; } }
        public virtual Transform LookAt { get { return m_LookAt; } set { m_LookAt = value; } }
        public virtual Transform Follow { get { return m_Follow; } set { m_Follow = value; } }
    }

    public class CinemachineStateDrivenCamera : CinemachineVirtualCameraBase
    {
        /// <summary>The virtual cameras that are direct children, refreshed on enable as Cinemachine does.</summary>
        public CinemachineVirtualCameraBase[] m_ChildCameras;

        void OnEnable()
        {
            var list = new System.Collections.Generic.List<CinemachineVirtualCameraBase>();
            foreach (Transform child in transform)
            {
                var cam = child.GetComponent<CinemachineVirtualCameraBase>();
                if (cam != null) list.Add(cam);
            }
            m_ChildCameras = list.ToArray();
        }
    }

    public struct LensSettings
    {
        public float FieldOfView;
        /// <summary>Roll of the camera, in degrees.</summary>
        public float Dutch;
    }

    public class CinemachineVirtualCamera : CinemachineVirtualCameraBase
    {
        public LensSettings m_Lens = new LensSettings { FieldOfView = 40f };
    }

    public class CinemachineTransposer : MonoBehaviour
    {
        public float m_ZDamping = 1f;
    }

    public class CinemachineBasicMultiChannelPerlin : MonoBehaviour
    {
        public float m_AmplitudeGain = 1f;
    }
}
