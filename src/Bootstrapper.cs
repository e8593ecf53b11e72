using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Sits in the loader scene and opens targetScene after one frame, so the loader gets drawn before
/// the load starts.
/// </summary>
public class Bootstrapper : MonoBehaviour
{
    // we delay the load scene until the next frame so the loader can be displayed first
    // handy if you want to show a progress bar ?
    public string targetScene;

    IEnumerator Start()
    {
        // This waits until the current frame has rendered. An empty or null targetScene leaves the
        // loader scene open.
        yield return new WaitForEndOfFrame();

        if (!string.IsNullOrEmpty(targetScene))
            Application.LoadLevel(targetScene);
    }
}
