/*
 * In Awake, finds the Theme components on its own GameObject and keeps one per skin; a later
 * component with the same skin replaces an earlier one. GetTheme returns the matching theme and
 * falls back to the dark one for any other skin. A slot with no matching component stays null.
 */
using UnityEngine;

using game;

public class ThemeManager : MonoBehaviour
{
    private Theme m_brightTheme;
    private Theme m_darkTheme;


    public Theme brightTheme
    {
        get
        {
            return m_brightTheme;
        }
    }

    public Theme darkTheme
    {
        get
        {
            return m_darkTheme;
        }
    }


    public Theme GetTheme(Skin skin)
    {
        switch (skin)
        {
            case Skin.Dark:
                return darkTheme;
            case Skin.Bright:
                return brightTheme;
        }

        return darkTheme;
    }


    // Use this for initialization
    void Awake()
    {
        // Find all themes.
        Theme[] themes = GetComponents<Theme>();

        foreach (Theme theme in themes)
        {
            // Assign themes.
            if (theme.skin == Skin.Bright)
            {
                m_brightTheme = theme;
            }
            else if (theme.skin == Skin.Dark)
            {
                m_darkTheme = theme;
            }
        }
    }
}
