using UnityEngine;

namespace game
{
	/// <summary>
	/// Clips for one sound effect and the volume they play at; GetNext goes round the clips in order.
	/// </summary>
	[System.Serializable]
	public class SoundBank
	{
		public AudioClip[] clips;
		public float m_volume = 1.0f;

		private int m_next;

		public AudioClip GetNext()
		{
			if (clips == null || clips.Length == 0)
			{
				return null;
			}

			AudioClip clip = clips[m_next % clips.Length];
			m_next = (m_next + 1) % clips.Length;
			return clip;
		}
	}

} // namespace game
