/*
 * Thin wrappers over System.Diagnostics.Trace, so output goes wherever the configured listeners
 * send it.
 */
using System;
using System.Diagnostics;

/// <summary>
/// Writes the add-in's diagnostic messages to the trace listeners.
/// </summary>
static class DiagnosticLog
{
    public static void Write(string message)
    {
        Trace.WriteLine(message);
    }

    public static void WriteError(string message, Exception exception)
    {
        // A null exception logs only the message. Otherwise the exception's text, stack trace
        // included, follows on a new line.
        Trace.TraceError(exception == null ? message : message + Environment.NewLine + exception);
    }

    public static void WriteVerbose(string format, object[] args)
    {
        // string.Format throws FormatException when the format refers to more arguments than were
        // given.
        Trace.WriteLine(string.Format(format, args), "Verbose");
    }

    public static void WriteFormat(string format, object[] args)
    {
        Trace.WriteLine(string.Format(format, args));
    }
}
