using UnityEngine;

/// <summary>
/// Formatted log lines; BubbleManager reaches it as D.
/// </summary>
public class DebugLog {
	public static void log(string format, params object[] args) {
		Debug.Log(string.Format(format, args));
	}
}
