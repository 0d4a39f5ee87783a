// Stands in for Cinemachine: the enabled virtual camera is the live one; nothing is rendered.
using UnityEngine;

namespace Cinemachine {
	public class CinemachineVirtualCamera : MonoBehaviour {
		public Transform m_Follow;

		/// <summary>A pipeline component kept on the camera's own object.</summary>
		public T GetCinemachineComponent<T>() where T : Component { return GetComponent<T>(); }
	}

	public class CinemachineBasicMultiChannelPerlin : MonoBehaviour {
		public float m_AmplitudeGain;
		public float m_FrequencyGain;
	}
}
