using System;

/// <summary>
/// The exception that is thrown when the scheduled meeting of an appointment no longer exists.
/// </summary>
sealed class OperationFailedException : Exception
{
}
