/// <summary>
/// The kinds of declared elements.
/// </summary>
enum DeclarationKind
{
    /// <summary>
    /// This is the only kind, and Descriptor.GetKind returns it.
    /// </summary>
    Field
}

/// <summary>
/// An entry of a declared container.
/// </summary>
sealed class ContainerEntry
{
}

/// <summary>
/// The owner of item slots.
/// </summary>
sealed class ItemOwner
{
}

/// <summary>
/// The registry of declared fields.
/// </summary>
sealed class FieldRegistry
{
}

/// <summary>
/// A context over a field registry.
/// </summary>
sealed class RegistryContext
{
    /// <summary>
    /// Set once by the constructor; null is accepted.
    /// </summary>
    readonly FieldRegistry registry;

    public RegistryContext(FieldRegistry registry)
    {
        this.registry = registry;
    }
}
