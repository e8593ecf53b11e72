using UnityEngine;

/// <summary>
/// A GUILayout window drawn from OnGUI while the component is enabled; subclasses draw its contents
/// in HandleDrawWindow.
/// </summary>
public abstract class GUIWindowBase : MonoBehaviour
{
	public string caption = string.Empty;
	public int windowId;
	public Rect windowRect = new Rect(20, 20, 400, 200);

	protected abstract void HandleDrawWindow();

	void OnGUI()
	{
		windowRect = GUILayout.Window(windowId, windowRect, DrawWindow, caption);
	}

	void DrawWindow(int id)
	{
		HandleDrawWindow();
	}
}
