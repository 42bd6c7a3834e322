/*
 * Each level method passes its message through Format, then to the matching Unity Debug call.
 */
using UnityEngine;

namespace ZENLALIO.Utils
{
	/// <summary>
	/// Formatted info, warning and error lines through Debug.
	/// </summary>
	public static class Logger
	{
		public static void i(string format, params object[] args) { Debug.Log(Format(format, args)); }
		public static void w(string format, params object[] args) { Debug.LogWarning(Format(format, args)); }
		public static void e(string format, params object[] args) { Debug.LogError(Format(format, args)); }

		static string Format(string format, object[] args)
		{
			// Without arguments the text stays as is, so a plain message with a brace, like "{b}",
			// cannot make string.Format throw.
			return args == null || args.Length == 0 ? format : string.Format(format, args);
		}
	}
}
