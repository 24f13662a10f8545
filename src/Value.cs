using System;

/// <summary>
/// The kinds of values that the holders keep.
/// </summary>
enum VariantType
{
    ValueType,
    Object,
    String,
    Array,
    Boolean,
    Byte,
    SByte,
    Int16,
    UInt16,
    Int32,
    UInt32,
    Int64,
    UInt64,
    Single,
    Double,
    Enum,
    IntPtr,
    UIntPtr
}

/// <summary>
/// Holds a value of one kind, with the type that it came from.
/// </summary>
abstract class Value
{
    Type m_sourceType;

    public Type GetSourceType()
    {
        return m_sourceType;
    }

    public void SetSourceType(Type value)
    {
        m_sourceType = value;
    }

    public abstract object ReadValue();

    public abstract void WriteValue(object value);

    public abstract VariantType Kind();

    /// <summary>
    /// Takes the other holder's value and source type.
    /// </summary>
    public virtual Value CopyFrom(Value value)
    {
        // The source type is set before WriteValue, so if the write's cast throws, this holder
        // keeps the new source type with its old value.
        SetSourceType(value.GetSourceType());
        WriteValue(value.ReadValue());
        return this;
    }

    public virtual Value Clone()
    {
        // The copy is shallow. A cloned ObjectValue refers to the same object as the original.
        return (Value)MemberwiseClone();
    }
}
