using UnityEngine;

/// <summary>
/// Maps sound effect ids to clips (GetClip) and plays them through the SfxManager.
/// </summary>
public abstract class SfxPlayerBase : MonoBehaviour
{
    private SfxManager m_sfxManager;

    public abstract AudioClip GetClip(int effectId, out float volume);

    public void Play(int effectId)
    {
        float volume;
        AudioClip clip = GetClip(effectId, out volume);

        if (m_sfxManager == null)
        {
            m_sfxManager = FindObjectOfType<SfxManager>();
        }

        if (clip != null && m_sfxManager != null)
        {
            m_sfxManager.Play(clip, volume);
        }
    }
}
