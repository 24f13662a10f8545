using System;
using System.IO;
using System.Runtime.CompilerServices;

/// <summary>
/// Provides the shared registry context and the embedded resource stream.
/// </summary>
sealed class ResourceHelper
{
    /// <summary>
    /// The shared field registry.
    /// </summary>
    static FieldRegistry core;

    /// <summary>
    /// The resource stream of the current thread.
    /// </summary>
    [ThreadStatic]
    static Stream resourceStream;

    /// <summary>
    /// Creates a context over the shared field registry.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public static RegistryContext CreateContext()
    {
        // The method lock makes the lazy creation happen once, so every context shares one
        // registry.
        if (core != null)
        {
            return new RegistryContext(core);
        }

        core = new FieldRegistry();
        return new RegistryContext(core);
    }

    /// <summary>
    /// Gets the resource stream.
    /// </summary>
    public static Stream GetResourceStream()
    {
        // Each thread caches its own stream, so callers on one thread share its read position.
        if (resourceStream != null)
        {
            return resourceStream;
        }

        // A null result is not cached, so a missing resource is looked up again on the next call.
        resourceStream = typeof(ResourceHelper).Assembly.GetManifestResourceStream("819b38ebd2c0488eab51dfeb52a230b2");

        return resourceStream;
    }
}
