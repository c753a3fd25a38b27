/*
 * Logs an error and pauses the editor when the condition is false; calls are compiled out unless
 * DEBUG is defined.
 */
using System.Diagnostics;
using UnityEngine;

public class DebugUtils
{
    [Conditional("DEBUG")]
    public static void Assert(bool condition, string message="no message")
    {
        if (!condition)
        {
            UnityEngine.Debug.LogError(string.Format("assert failed: {0}", message));
            UnityEngine.Debug.Break();
        }
    }
}
