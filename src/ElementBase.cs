/// <summary>
/// The base of all declared elements.
/// </summary>
abstract class ElementBase
{
    /// <summary>
    /// Each derived element reports its own declaration kind.
    /// </summary>
    public abstract DeclarationKind GetKind();

    protected ElementBase()
    {
    }
}
