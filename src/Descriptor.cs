/// <summary>
/// Describes a declared field.
/// </summary>
sealed class Descriptor : ElementBase
{
    string label;
    /// <summary>
    /// Required and hidden both stay false until their setters run.
    /// </summary>
    bool isRequired;
    bool isHidden;
    /// <summary>
    /// Stored and returned as the same array reference; neither accessor copies it.
    /// </summary>
    ContainerEntry[] items;
    /// <summary>
    /// Both indexes start at -1, so the getters return -1 until the matching setter runs.
    /// </summary>
    int index = -1;
    int secondaryIndex = -1;

    public Descriptor()
    {
    }

    public string GetLabel()
    {
        return label;
    }

    public void SetLabel(string value)
    {
        label = value;
    }

    public bool GetIsRequired()
    {
        return isRequired;
    }

    public void SetIsRequired(bool value)
    {
        isRequired = value;
    }

    public bool GetIsHidden()
    {
        return isHidden;
    }

    public void SetIsHidden(bool value)
    {
        isHidden = value;
    }

    public ContainerEntry[] GetItems()
    {
        return items;
    }

    public void SetItems(ContainerEntry[] value)
    {
        items = value;
    }

    public int GetIndex()
    {
        return index;
    }

    public void SetIndex(int value)
    {
        index = value;
    }

    public int GetSecondaryIndex()
    {
        return secondaryIndex;
    }

    public void SetSecondaryIndex(int value)
    {
        secondaryIndex = value;
    }

    /// <summary>
    /// Every descriptor reports the Field declaration kind, whatever its label, flags or items.
    /// </summary>
    public override DeclarationKind GetKind() { return DeclarationKind.Field; }
}
