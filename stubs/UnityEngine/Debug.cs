// Part of the stand-in for the Unity engine: Debug, logging to stderr only when UNITY_LOG=1.
using System;

namespace UnityEngine {
	public static class Debug {
		static readonly bool on = Environment.GetEnvironmentVariable("UNITY_LOG") == "1";

		static void write(string kind, object message) {
			if (on) { Console.Error.WriteLine(kind + message); }
		}
		public static void Log(object message) { write("", message); }
		public static void LogWarning(object message) { write("Warning: ", message); }
		public static void LogError(object message) { write("Error: ", message); }
		public static void LogAssertion(object message) { write("Assertion: ", message); }
		public static void LogException(Exception exception) { write("Exception: ", exception); }
	}
}
