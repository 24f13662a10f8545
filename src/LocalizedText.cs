/*
 * Looks up localized strings in embedded resources, choosing one resource set per language and
 * falling back to the default set for any name that set lacks. SetCulture maps a culture to a
 * language code and replaces the shared currentResources that GetText reads; before the first
 * call, and after a call with null, lookups use whichever set was already selected.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Resources;

/// <summary>
/// Provides the localized texts of the add-in.
/// </summary>
static class LocalizedText
{
    /// <summary>
    /// Two-letter codes that GetLanguageCode accepts as they are; a code outside this list falls
    /// back to the default code.
    /// </summary>
    static readonly string[] supportedLanguages = new string[]
    {
        StringTable.Get(1367884650), StringTable.Get(1367884659), StringTable.Get(1367884664), StringTable.Get(1367899265),
        StringTable.Get(1367886403), StringTable.Get(1367899278), StringTable.Get(1367886721), StringTable.Get(1367899287),
        StringTable.Get(1367886773), StringTable.Get(1367899292), StringTable.Get(1367899301), StringTable.Get(1367899314),
        StringTable.Get(1367899323), StringTable.Get(1367886839), StringTable.Get(1367899328), StringTable.Get(1367899337),
        StringTable.Get(1367899350), StringTable.Get(1367899359), StringTable.Get(1367899364), StringTable.Get(1367899373),
        StringTable.Get(1367884827), StringTable.Get(1367899386), StringTable.Get(1367899139), StringTable.Get(1367899144),
        StringTable.Get(1367899153), StringTable.Get(1367885025), StringTable.Get(1367899166), StringTable.Get(1367899175),
        StringTable.Get(1367899180), StringTable.Get(1367899189)
    };

    static readonly ResourceManager defaultResources = new ResourceManager(StringTable.Get(1367899202), Assembly.GetExecutingAssembly());

    static ResourceManager currentResources = defaultResources;

    /// <summary>
    /// Selects the resources for the specified culture.
    /// </summary>
    /// <param name="culture">The culture.</param>
    public static void SetCulture(CultureInfo culture)
    {
        if (culture == null)
        {
            return;
        }

        string languageCode = GetLanguageCode(culture);
        string baseName = StringTable.Get(1367899249) + languageCode;

        // The default code reuses defaultResources instead of building a second manager; every
        // other code gets a new ResourceManager whose base name is the prefix followed by the
        // code.
        currentResources = languageCode.Equals(StringTable.Get(1367886347))
            ? defaultResources
            : new ResourceManager(baseName, Assembly.GetExecutingAssembly());
    }

    /// <summary>
    /// Gets the localized text.
    /// </summary>
    /// <param name="name">The resource name.</param>
    /// <returns>The localized text, or the default text.</returns>
    public static string GetText(string name)
    {
        // ResourceManager.GetString returns null for a missing name, so a text absent from the
        // selected language comes from the default set; if both lack it, the result is null.
        return currentResources.GetString(name) ?? defaultResources.GetString(name);
    }

    static string GetLanguageCode(CultureInfo culture)
    {
        string languageCode = culture.TwoLetterISOLanguageName;

        // One two-letter code is split by its Windows three-letter name into two separate codes; a
        // culture of that language matching neither name gets the default code, without the
        // supported list being checked.
        if (languageCode.Equals(StringTable.Get(1367899558)))
        {
            if (culture.ThreeLetterWindowsLanguageName.Equals(StringTable.Get(1367899567)))
            {
                return StringTable.Get(1367899573);
            }

            if (culture.ThreeLetterWindowsLanguageName.Equals(StringTable.Get(1367899584)))
            {
                return StringTable.Get(1367899598);
            }
        }
        else if (((ICollection<string>)supportedLanguages).Contains(languageCode))
        {
            return languageCode;
        }

        return StringTable.Get(1367886347);
    }
}
