using UnityEngine;

public class ErrorWindow : GUIWindowBase
{
	// debug, when an error occur, we raised a modal dialog and break
	public bool breakOnError = true;
	
	// Error to be displayed
	public string errorText { private get; set; }
	
	void Start()
	{
		caption = "Error";
		errorText = string.Empty;
	}
	
	protected override void HandleDrawWindow()
	{
		// Focusing and raising the window on every draw keeps it above other windows.
		GUI.FocusWindow(windowId);
		GUI.BringWindowToFront(windowId);

		GUILayout.BeginVertical(); 
		GUILayout.Label(errorText);
		if (GUILayout.Button("Close"))
		{
			// Disables this component.
			enabled = false;
		}
		GUILayout.EndVertical();

		// The draw runs on every GUI event, so pausing is requested each time while the window is
		// shown.
		if (breakOnError)
		{
			UnityEngine.Debug.Break();
		}
	}
}
