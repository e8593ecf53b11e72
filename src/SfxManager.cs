using UnityEngine;

/// <summary>
/// Plays sound effects through its AudioSource; volume scales every clip, 0 silences them.
/// </summary>
[AddComponentMenu("Game/Sfx Manager")]
public class SfxManager : MonoBehaviour
{
    private float m_volume = 1.0f;
    private AudioSource m_audioSource;

    public float volume
    {
        get
        {
            return m_volume;
        }
        set
        {
            m_volume = Mathf.Clamp01(value);
        }
    }

    public void Play(AudioClip clip, float clipVolume)
    {
        if (clip != null && m_audioSource != null)
        {
            m_audioSource.PlayOneShot(clip, clipVolume * m_volume);
        }
    }

    private void Awake()
    {
        m_audioSource = GetComponent<AudioSource>();
    }
}
