using Blizz;

/// <summary>
/// Locates the Blizz application object, created once on first use.
/// </summary>
sealed class ComApplicationLocator
{
    IBlizzApplication application;

    /// <summary>
    /// Gets the Blizz application object.
    /// </summary>
    /// <returns>The Blizz application object.</returns>
    public IBlizzApplication GetApplication()
    {
        // Created on the first call; every later call returns the same object.
        if (this.application == null)
        {
            this.application = new BlizzApplication();
        }

        return this.application;
    }
}
