/*
 * Draws a full-screen tinted texture in OnGUI, with its color and alpha animated by a coroutine.
 * FadeIn and FadeOut call Fade with fixed alpha endpoints. Fade restarts the DoFade coroutine,
 * which writes m_currentColor each frame, and OnGUI reads that value.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// Performs a screen fade-in (from color to clear) or fade-out (from clear to color) effect.
/// </summary>
[AddComponentMenu("Game/Utils/Screen Fader")]
public class ScreenFader : MonoBehaviour
{
	public int m_guiDepth = 0;

	void Awake()
    {
    	// create the 1x1 texture used to blend screen
		m_texture = new Texture2D(1, 1, TextureFormat.ARGB32, false);
		SetTextureColor(m_currentColor);
   	}

	void OnGUI()
    {

        // Drawing is skipped while fully transparent, which is the initial Color.clear state and
        // the state left after FadeIn.
        if (m_currentColor.a > 0.0f)
		{
			// GUI.color is saved and restored so the tint does not leak into other OnGUI drawing.
			Color guiColor = GUI.color;
			GUI.depth = m_guiDepth;
			GUI.color = m_currentColor;
			GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), m_texture);
			GUI.color = guiColor;
		}
	}
    
    public void FadeIn(Color color, float duration, float delay = 0.0f, System.Action onComplete = null)
    {
		// FadeIn goes from opaque to transparent in the given color, and FadeOut goes from
		// transparent to opaque.
		Fade(color, color, 1.0f, 0.0f, duration, delay, onComplete);
    }
    
    public void FadeOut(Color color, float duration, float delay = 0.0f, System.Action onComplete = null)
    {
		Fade(color, color, 0.0f, 1.0f, duration, delay, onComplete);
    }
    
    public void Fade(Color sourceColor, Color targetColor, float sourceAlpha, float targetAlpha, float duration, float delay = 0.0f, System.Action onComplete = null)
    {
	    if (!enabled)
	        enabled = true;
	        
		SetTextureColor(Color.white);
   
		sourceColor.a = sourceAlpha;
        targetColor.a = targetAlpha;
        // Cancels any running fade so only one coroutine writes m_currentColor; the new fade
        // starts from sourceColor, not from the color reached so far.
        StopAllCoroutines();
        StartCoroutine(DoFade(sourceColor, targetColor, duration, delay, onComplete));
    }
    
    IEnumerator DoFade(Color sourceColor, Color targetColor, float duration, float delay, System.Action onComplete) 
    {
       	// wait, in real time as the lerp below
        if (delay > 0.0f)
        {
            float delayEnd = Time.realtimeSinceStartup + delay;
            while (Time.realtimeSinceStartup < delayEnd)
            {
                yield return 0;
            }
        }

    	// Identical endpoints, such as the same color with equal source and target alphas, jump
    	// straight to the target and complete.
    	if (sourceColor == targetColor)
    	{
     		m_currentColor = targetColor;
            if (onComplete != null)
            {
                onComplete();
            }
			yield break;
       	}

       	// done !
		if (duration == 0.0f)
		{
		    m_currentColor = targetColor;
            if (onComplete != null)
            {
                onComplete();
            }
			yield break;
		}

        // lerp 
        float startTime = Time.realtimeSinceStartup;

        while (true)
        {
            // Real time keeps the fade independent of Time.timeScale; for example, duration 2 with
            // 0.5 seconds elapsed gives a percentage of 0.25.
            float percentage = Mathf.Clamp01((Time.realtimeSinceStartup - startTime) / duration);
            m_currentColor = Color.Lerp(sourceColor, targetColor, percentage);
            
            if (percentage >= 1.0f)
            {
                m_currentColor = targetColor;
                if (onComplete != null)
                {
                    onComplete();
                }
            	break;
            }
                
            yield return 0;
        }
    }
    
    void OnDestroy()
    {
        Destroy(m_texture);
    }

    void SetTextureColor(Color color)
    {
		m_texture.SetPixel(1, 1, color);
		m_texture.Apply();
    }

	Color m_currentColor = Color.clear;
	Texture2D m_texture;
	bool m_running;
}
