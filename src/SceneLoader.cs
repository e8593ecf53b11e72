using UnityEngine;

/// <summary>
/// Loads scenes behind a screen fade: Load fades out in fadeOutColor and then loads the scene,
/// isLoading holding while it fades; FadeIn fades back in from fadeInColor.
/// </summary>
[AddComponentMenu("Game/Utils/Scene Loader")]
public class SceneLoader : MonoBehaviour
{
    public Color fadeOutColor = Color.black;
    public Color fadeInColor = Color.black;
    public float fadeOutDuration = 0.3f;
    public float fadeInDuration = 0.3f;

    private ScreenFader m_screenFader;
    private bool m_isLoading;

    public bool isLoading
    {
        get
        {
            return m_isLoading;
        }
    }

    public void Load(string sceneName)
    {
        m_isLoading = true;
        m_screenFader.FadeOut(fadeOutColor, fadeOutDuration, 0.0f, () =>
        {
            m_isLoading = false;
            Application.LoadLevel(sceneName);
        });
    }

    public void FadeIn()
    {
        m_screenFader.FadeIn(fadeInColor, fadeInDuration);
    }

    private void Awake()
    {
        m_screenFader = GetComponent<ScreenFader>();
    }
}
