using Xunit;

public sealed class TextsTests
{
    [Fact]
    public void StringTableDecodesItsIds()
    {
        Assert.Equal("en", StringTable.Get(1367886347));
    }
}
