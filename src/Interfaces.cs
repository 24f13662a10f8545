/// <summary>
/// Declares small handle contracts: IValueHolder&lt;T&gt; combines refresh, validity, release and a
/// typed GetValue, and IItemSource&lt;T&gt; hides the untyped GetHandle of IHandleSource with a
/// typed one.
/// </summary>
internal interface IStatusProvider
{
    bool IsActive();
    void Reset();
}

internal interface IRefreshable
{
    void Refresh();
}

internal interface IItemSource<T> : IHandleSource
{
    new IValueHolder<T> GetHandle();
}

internal interface IValueHandle
{
    bool IsValid();
    object GetValue();
    void Release();
}

internal struct ItemSlot
{
    public ItemOwner Owner;
    public int Index;
}

internal interface IValueHolder<T> : IRefreshable, IValueHandle
{
    new T GetValue();
}

internal interface IHandleSource
{
    IValueHandle GetHandle();
}
