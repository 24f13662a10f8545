/*
 * Holds the concrete value types of the Value hierarchy. ScalarValue<T> stores one T and
 * implements ReadValue and WriteValue through its typed getter and setter, and each sealed
 * subclass only reports its VariantType. ObjectValue, BooleanValue and EnumValue derive from Value
 * directly. Value.CopyFrom moves a value between holders as an object, so the target's WriteValue
 * decides what it accepts.
 */
using System;

/// <summary>
/// Holds a value of the type T.
/// </summary>
abstract class ScalarValue<T> : Value
{
    T m_value;

    public T GetValue()
    {
        return m_value;
    }

    public void SetValue(T value)
    {
        m_value = value;
    }

    public override object ReadValue() { return GetValue(); }

    /// <summary>
    /// This is an unboxing cast, so the type must match exactly. A boxed int written to an
    /// Int64Value throws InvalidCastException, and null throws NullReferenceException when T is a
    /// value type.
    /// </summary>
    public override void WriteValue(object value) { SetValue((T)value); }
}

sealed class Int16Value : ScalarValue<Int16>
{
    public override VariantType Kind() { return VariantType.Int16; }
}

sealed class Int32Value : ScalarValue<Int32>
{
    public override VariantType Kind() { return VariantType.Int32; }
}

sealed class Int64Value : ScalarValue<Int64>
{
    public override VariantType Kind() { return VariantType.Int64; }
}

/// <summary>
/// Holds a value of the SByte kind.
/// </summary>
sealed class SByteValue : ScalarValue<SByte>
{
    public override VariantType Kind() { return VariantType.SByte; }
}

sealed class UShortValue : ScalarValue<UInt16>
{
    public override VariantType Kind() { return VariantType.UInt16; }
}

sealed class UInt32Value : ScalarValue<UInt32>
{
    public override VariantType Kind() { return VariantType.UInt32; }
}

sealed class DoubleValue : ScalarValue<Double>
{
    public override VariantType Kind() { return VariantType.Double; }
}

sealed class IntPtrValue : ScalarValue<IntPtr>
{
    public override VariantType Kind() { return VariantType.IntPtr; }
}

sealed class UIntPtrValue : ScalarValue<UIntPtr>
{
    public override VariantType Kind() { return VariantType.UIntPtr; }
}

sealed class ObjectValue : Value
{
    object m_value;

    public object GetObject()
    {
        return m_value;
    }

    public void SetObject(object value)
    {
        m_value = value;
    }

    /// <summary>
    /// The reference is stored as given, so Clone's memberwise copy shares the same object.
    /// </summary>
    public override object ReadValue() { return GetObject(); }

    public override void WriteValue(object value) { SetObject(value); }

    public override VariantType Kind() { return VariantType.Object; }
}

sealed class BooleanValue : Value
{
    Boolean m_value;

    public Boolean GetBool()
    {
        return m_value;
    }

    public void SetBool(Boolean value)
    {
        m_value = value;
    }

    public override object ReadValue() { return GetBool(); }

    /// <summary>
    /// Unlike the scalar holders, this converts: a boxed 1 or the string "True" becomes true, null
    /// becomes false, and input that cannot be converted throws.
    /// </summary>
    public override void WriteValue(object value) { SetBool(Convert.ToBoolean(value)); }

    public override VariantType Kind() { return VariantType.Boolean; }
}

sealed class EnumValue : Value
{
    Enum m_value;

    public Enum GetEnum()
    {
        return m_value;
    }

    public void SetEnum(Enum value)
    {
        m_value = value;
    }

    public override object ReadValue() { return GetEnum(); }

    /// <summary>
    /// A boxed value of any enum type is accepted, and null is stored as null.
    /// </summary>
    public override void WriteValue(object value) { SetEnum((Enum)value); }

    public override VariantType Kind() { return VariantType.Enum; }
}
