/*
 * Offers an empty Trace method whose calls remain only in DEBUG builds.
 */
using System.Diagnostics;

sealed class DebugLog
{
    public DebugLog()
    {
    }

    [Conditional("DEBUG")]
    public static void Trace(string title)
    {
    }
}
