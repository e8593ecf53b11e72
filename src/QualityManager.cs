using UnityEngine;


public class QualityManager : MonoBehaviour
{
    public int m_androidTargetFrameRate = -1;
    public int m_iOSTargetFrameRate = -1;

	void Start ()
    {
#if UNITY_IOS
        Application.targetFrameRate = m_iOSTargetFrameRate;
#else
        Application.targetFrameRate = m_androidTargetFrameRate;
#endif
        // Unity ignores targetFrameRate while vSync is on, so vSync is switched off.
        QualitySettings.vSyncCount = 0;
        QualitySettings.antiAliasing = 0;
	}
}
