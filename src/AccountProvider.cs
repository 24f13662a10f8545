using System;
using System.Diagnostics;

using Blizz;

/// <summary>
/// An utility class for getting the Blizz account object.
/// </summary>
sealed class AccountProvider
{
    readonly ComApplicationLocator locator;

    /// <summary>
    /// Initializes a new instance of the <see cref="AccountProvider"/> class.
    /// </summary>
    /// <param name="locator">The locator of the Blizz application object.</param>
    public AccountProvider(ComApplicationLocator locator)
    {
        this.locator = locator;
    }

    /// <summary>
    /// Gets the Blizz account object.
    /// </summary>
    /// <returns>
    /// The Blizz account object.
    /// </returns>
    public IBlizzAccount GetAccount()
    {
        try
        {
            // GetAccount takes the owner window as an int, so the main window handle is narrowed.
            // It is zero when the process has no main window.
            var windowHandleAsInt = (int)Process.GetCurrentProcess().MainWindowHandle.ToInt64();

            return ((IBlizzApplication2)this.locator.GetApplication()).GetAccount(true, windowHandleAsInt);
        }
        catch (DecodeException)
        {
            // DecodeException passes up without a log entry.
            throw;
        }
        catch (Exception exception)
        {
            DiagnosticLog.WriteError(StringTable.Get(1367885882), exception);
            // Rethrown after logging, keeping the original stack trace.
            throw;
        }
    }
}
