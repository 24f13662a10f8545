/// <summary>
/// Holds a level and an enabled flag.
/// </summary>
sealed class FlagSettings
{
    /// <summary>
    /// Level starts at zero and enabled at false until set.
    /// </summary>
    int level;
    bool enabled;

    public FlagSettings()
    {
    }

    public int GetLevel()
    {
        return level;
    }

    public void SetLevel(int value)
    {
        level = value;
    }

    public bool GetEnabled()
    {
        return enabled;
    }

    public void SetEnabled(bool value)
    {
        enabled = value;
    }
}
