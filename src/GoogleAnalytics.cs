using UnityEngine;

/// <summary>
/// Wraps one GoogleAnalyticsV3 tracker chosen in Awake. When none is assigned, every call does
/// nothing.
/// </summary>
public class GoogleAnalytics : MonoBehaviour
{
	public GoogleAnalyticsV3			m_googleAnalyticsDev;					// Set in inspector
	public GoogleAnalyticsV3			m_googleAnalyticsTest;					// Set in inspector
	public GoogleAnalyticsV3			m_googleAnalyticsProdAndroid;			// Set in inspector
	public GoogleAnalyticsV3			m_googleAnalyticsProdAndroidAlt;		// Set in inspector
	public GoogleAnalyticsV3			m_googleAnalyticsProdIOS;				// Set in inspector
	private GoogleAnalyticsV3			m_googleAnalytics;

	/// <summary>
	/// Points to the last instance that ran Awake, and is never cleared on destroy.
	/// </summary>
	private static GoogleAnalytics		s_m_instance;

	/// <summary>
	/// Reads and writes the tracker directly. Unlike the methods below, there is no null check.
	/// </summary>
	public bool dryRun
	{
		get
		{
			return m_googleAnalytics.dryRun;
		}
		set
		{
			m_googleAnalytics.dryRun = value;
		}
	}

	public static GoogleAnalytics instance
	{
		get
		{
			return s_m_instance;
		}
	}

	// ------------------------------------------
	// Public
	// ------------------------------------------

	public void SendData()
	{
		if (m_googleAnalytics != null)
		{
			m_googleAnalytics.DispatchHits();
		}
	}

	public void LogScreen(string screen)
	{
		if (m_googleAnalytics != null)
		{
			m_googleAnalytics.LogScreen(screen);
		}
	}

	public void LogEvent(string category, string action, string label = null, long value = 0)
	{
		if (m_googleAnalytics != null)
		{
			// A null or empty label is sent as string.Empty.
			m_googleAnalytics.LogEvent(category, action, string.IsNullOrEmpty(label) ? string.Empty : label, value);
		}
	}

	// ------------------------------------------
	// MonoBehaviour
	// ------------------------------------------

	private void Awake()
	{
		s_m_instance = this;

#if UNITY_IOS
		m_googleAnalytics = m_googleAnalyticsProdIOS;
#else
		m_googleAnalytics = m_googleAnalyticsProdAndroid;
#endif

		if (m_googleAnalytics != null)
		{
			m_googleAnalytics.gameObject.SetActive(true);
		}
	}

	private void Start()
	{
		if (m_googleAnalytics != null)
		{
			m_googleAnalytics.StartSession();
		}

		SendData();
	}

	private void OnDestroy()
	{
		SendData();

		if (m_googleAnalytics != null)
		{
			m_googleAnalytics.StopSession();
		}
	}

	/// <summary>
	/// Queued hits are flushed on every pause, so data is sent before the app may be suspended.
	/// </summary>
	private void OnApplicationPause(bool pauseStatus)
	{
		SendData();
	}
}
