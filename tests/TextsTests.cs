/*
 * Tests string-table decoding and culture-based text lookup.
 */
using System.Globalization;
using Xunit;

public sealed class TextsTests
{
    [Fact]
    public void StringTableDecodesTheIdsItHoldsAndRefusesOthers()
    {
        Assert.Equal("en", StringTable.Get(1367886347));
        Assert.Equal("Blizz Meeting", StringTable.Get(1367883852));
        // An id the table does not hold throws DecodeException.
        Assert.Throws<DecodeException>(() => StringTable.Get(42));
    }

    [Theory]
    [InlineData("de-DE", "Der Termin konnte nicht gespeichert werden.")]
    [InlineData("zh-CN", "无法保存约会。")]
    [InlineData("zh-TW", "無法儲存約會。")]
    [InlineData("sw-KE", "The appointment could not be saved.")]
    public void LocalizedTextGivesTheCulturesLanguageOrTheDefault(string culture, string text)
    {
        LocalizedText.SetCulture(new CultureInfo(culture));
        Assert.Equal(text, LocalizedText.GetText(StringTable.Get(1367888787)));
        // The culture is set globally, so it is put back to en-US for later tests.
        LocalizedText.SetCulture(new CultureInfo("en-US"));
    }
}
