/*
 * Static debug hooks whose methods all have empty bodies, so registering a break delegate,
 * asserting and calling Enter do nothing.
 */
using UnityEngine;

namespace game
{
	public static class Debugger
	{
		public delegate void BreakDelegate(string format, params object[] args);
		public static void SetBreakDelegate(BreakDelegate breakDelegate) {}
		public static void Assert(bool condition) {}
		public static void Assert(bool condition, string format, params object[] args) {}
		public static void Enter(string format, params object[] args) {}
	}
	
} // namespace game
