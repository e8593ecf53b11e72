/*
 * Holds one skin's sprites and colours, grouped by screen. The skin field decides whether
 * ThemeManager stores this component as the bright or the dark theme. Colours left unset default
 * to grey.
 */
using UnityEngine;

public class Theme : MonoBehaviour
{
    public game.Skin skin;

	public Sprite background;
    public Sprite emptyBoardTile;

    public Color boardHighlightColor = Color.magenta;

    // Home screen
    public Color scoreFontColor = Color.grey;
    public Color highScoreFontColor = Color.grey;
    public Color multiplierFontColor = Color.grey;

    // Game screen.
    public Color fontColor = Color.grey;

    // GameOver screen.
    public Color gameOverScreenFontColor = Color.grey;

    // Result screen.
    public Color resultScreenTitleFontColor = Color.grey;
    public Color resultScreenScoreFontColor = Color.grey;
    
    // Floating score.
    public Color floatingScoreBackgroundColor = Color.grey;

	// Fade.
    public Color fadeColor = Color.white;
}
