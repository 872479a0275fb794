/*
 * Passes error messages through to Unity's Debug.LogError.
 */
using UnityEngine;

/// <summary>
/// デバッグ出力
/// </summary>
public static class DebugUtils
{
	public static void LogError(string message)
	{
		Debug.LogError(message);
	}
}
