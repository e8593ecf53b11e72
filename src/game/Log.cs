/*
 * Static logging front end in which every logging and setter method has an empty body, so only
 * GetLogLevel returns data: always Level.Info, since nothing writes s_m_logLevel.
 */
namespace game
{
	public static class Log
	{
		public enum Level
		{
			Info,
			Warning,
			Error,
			
			None // don't pick that one, use to specified log level only
		}
		
		public delegate void LogDelegate(Level level, string format, params object[] args);
		
		public static void SetLogDelegate(LogDelegate logDelegate) {}
		public static void SetLogLevel(Log.Level level) {}
		public static Log.Level GetLogLevel() { return s_m_logLevel; }
		
		public static void Info(string format, params object[] args) {}
		public static void Warning(string format, params object[] args) {}
		public static void Error(string format, params object[] args) {}


		static Level s_m_logLevel = Level.Info;
	}
	
} // namespace game
