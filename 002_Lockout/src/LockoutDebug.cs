/*
 * Sends messages to the plugin's static log source, with one method per log level, and turns each
 * message into text first. A null message prints as Null and strings pass through unchanged. Unity
 * vectors print as their components in brackets, and anything else uses ToString. The log source
 * is set in plugin Load, so these calls depend on Load having run.
 */
using UnityEngine;

namespace Lockout
{
	public static class LockoutDebug
	{
		public static string StringifyObject(object obj)
		{
			switch (obj) 
			{
				case null:
					return "Null";
				case string s:
					return s;
				// For example, a Vector3 of 1, 2 and 3 prints as (1, 2, 3).
				case Vector2 vector2:
					return $"({vector2.x}, {vector2.y})";
				case Vector3 vector3:
					return $"({vector3.x}, {vector3.y}, {vector3.z})";
				case Vector4 vector4:
					return $"({vector4.x}, {vector4.y}, {vector4.z}, {vector4.w})";
				default:
					return obj.ToString();
			}

		}
		/// <summary>
		/// Writes at the same info level as LogInfo.
		/// </summary>
		public static void Log(object message)
		{
			LockoutMain.log.LogInfo(StringifyObject(message));
		}

		public static void LogDebug(object message)
		{
			LockoutMain.log.LogDebug(StringifyObject(message));
		}

		public static void LogError(object message)
		{
			LockoutMain.log.LogError(StringifyObject(message));
		}

		public static void LogFatal(object message)
		{
			LockoutMain.log.LogFatal(StringifyObject(message));
		}

		public static void LogInfo(object message)
		{
			LockoutMain.log.LogInfo(StringifyObject(message));
		}

		public static void LogMessage(object message)
		{
			LockoutMain.log.LogMessage(StringifyObject(message));
		}

		public static void LogWarning(object message)
		{
			LockoutMain.log.LogWarning(StringifyObject(message));
		}
	}
}
