/*
 * Holds one typed value per class behind the shared Value base: each holder reports its tag
 * through Kind, returns its value boxed from ReadValue, accepts a boxed object through WriteValue
 * and copies itself with Clone. CopyFrom converts between holders: it takes the source's source
 * type first, then switches on the source's Kind and casts the source to the matching holder
 * class, so a Kind that disagrees with the class throws InvalidCastException, and kinds without a
 * case throw ArgumentOutOfRangeException. Explicit casts follow the checked or unchecked context
 * on overflow, while Convert calls throw OverflowException.
 */
using System;
using System.Reflection;

/// <summary>
/// Holds a boxed value-type instance or null; anything else is refused with ArgumentException by
/// both the constructor and SetValue, and every store into m_value goes through one of them or
/// through the in-place field copy in CopyFrom.
/// </summary>
sealed class ValueTypeValue : Value
{
    object m_value;

    public ValueTypeValue(object value)
    {
        // Null passes the check, so a holder may start empty; a string or any class instance
        // throws.
        if (value != null && !(value is ValueType))
        {
            throw new ArgumentException();
        }

        m_value = value;
    }

    public object GetValue()
    {
        return m_value;
    }

    public void SetValue(object value)
    {
        if (value != null && !(value is ValueType))
        {
            throw new ArgumentException();
        }

        m_value = value;
    }

    public override object ReadValue() { return GetValue(); }

    public override void WriteValue(
        object value)
    {
        SetValue(value);
    }

    public override VariantType Kind() { return VariantType.ValueType; }

    public override Value CopyFrom(Value value)
    {
        SetSourceType(value.GetSourceType());

        switch (value.Kind())
        {
            case VariantType.ValueType:
                // With a value already held, a source of the same struct type is copied field by
                // field into the existing box instead of replacing it; with nothing held, the
                // source's object is stored as it is.
                if (GetValue() != null)
                {
                    object source = ((ValueTypeValue)value).GetValue();
                    Type targetType = GetValue().GetType();

                    // The field copy runs only when the source is non-null, the held type is
                    // neither primitive nor enum, and the source's type is assignable to it; a
                    // null source, a boxed primitive such as an Int32, an enum or a different
                    // struct type falls through to the plain SetValue below.
                    if (source != null && !targetType.IsPrimitive && !targetType.IsEnum && targetType.IsAssignableFrom(source.GetType()))
                    {
                        // Reading and writing through FieldInfo on the boxed object changes that
                        // box itself, so every instance field, private ones included, is
                        // overwritten with the source's value while m_value keeps pointing at the
                        // same object.
                        FieldInfo[] fields = targetType.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.FlattenHierarchy | BindingFlags.GetField | BindingFlags.SetField);

                        foreach (FieldInfo field in fields)
                        {
                            field.SetValue(GetValue(), field.GetValue(source));
                        }
                    }
                    else
                    {
                        // Replaces the held object; a null source clears it.
                        SetValue(source);
                    }
                }
                else
                {
                    SetValue(((ValueTypeValue)value).GetValue());
                }
                break;

            // The object must itself be a boxed value type or null, or SetValue throws
            // ArgumentException.
            case VariantType.Object:
                SetValue(((ObjectValue)value).GetObject());
                break;

            // Every other kind goes through the source's ReadValue, and the result faces the same
            // value-type check in SetValue.
            case VariantType.String:
            default:
                SetValue(value.ReadValue());
                break;
        }

        return this;
    }

    public override Value Clone()
    {
        // The new holder receives the same object reference and the same source type.
        ValueTypeValue holder = new ValueTypeValue(m_value);
        holder.SetSourceType(GetSourceType());
        return holder;
    }
}

/// <summary>
/// Holds an Array reference or null; no element is ever copied, so Clone and CopyFrom leave both
/// holders pointing at one array.
/// </summary>
sealed class ArrayValue : Value
{
    Array m_value;

    public ArrayValue()
    {}

    public Array GetArray()
    {
        return m_value;
    }

    public void SetArray(Array value)
    {
        m_value = value;
    }

    public override object ReadValue() { return GetArray(); }

    public override void WriteValue(
        object value)
    {
        // A non-array object throws InvalidCastException; null is stored.
        SetArray((Array)value);
    }

    public override Value Clone()
    {
        ArrayValue holder = new ArrayValue();
        holder.SetArray(m_value);

        holder.SetSourceType(GetSourceType());
        return holder;
    }

    public override VariantType Kind() { return VariantType.Array; }

    public override Value CopyFrom(Value value)
    {
        SetSourceType(value.GetSourceType());

        // Only Array and Object sources are accepted; every other kind, Boolean included, throws
        // ArgumentOutOfRangeException.
        switch (value.Kind())
        {
            case VariantType.Array:
                SetArray(((ArrayValue)value).GetArray());
                break;

            case VariantType.Object:
                // The object must be an Array or null, or the cast throws InvalidCastException.
                SetArray((Array)((ObjectValue)value).GetObject());
                break;

            case VariantType.Boolean:
            default:
                throw new ArgumentOutOfRangeException();
        }

        return this;
    }
}

sealed class SingleValue : Value
{
    Single m_value;

    public SingleValue()
    {}

    public Single GetSingle()
    {
        return m_value;
    }

    public void SetSingle(Single value)
    {
        m_value = value;
    }

    public override object ReadValue() { return GetSingle(); }

    public override void WriteValue(
        object value)
    {
        // Convert.ToSingle accepts any IConvertible, so a boxed Int32 of 5 becomes 5f and a
        // numeric string is parsed; null gives 0.
        SetSingle(Convert.ToSingle(value));
    }

    public override Value Clone()
    {
        SingleValue holder = new SingleValue();
        holder.SetSingle(m_value);

        holder.SetSourceType(GetSourceType());
        return holder;
    }

    public override VariantType Kind() { return VariantType.Single; }

    public override Value CopyFrom(Value value)
    {
        SetSourceType(value.GetSourceType());

        switch (value.Kind())
        {
            case VariantType.Single:
                SetSingle(((SingleValue)value).GetSingle());
                break;

            // Integer sources convert implicitly, which can round large values: an Int32 of
            // 16777217 is stored as 16777216, the nearest Single.
            case VariantType.Byte:
                SetSingle(((ByteValue)value).GetByte());
                break;

            case VariantType.Int16:
                SetSingle(((Int16Value)value).GetValue());
                break;

            case VariantType.Int32:
                SetSingle(((Int32Value)value).GetValue());
                break;

            case VariantType.Int64:
                SetSingle(((Int64Value)value).GetValue());
                break;

            case VariantType.SByte:
                SetSingle(((SByteValue)value).GetValue());
                break;

            case VariantType.UInt16:
                SetSingle(((UShortValue)value).GetValue());
                break;

            case VariantType.UInt32:
                SetSingle(((UInt32Value)value).GetValue());
                break;

            case VariantType.UInt64:
                SetSingle(((UnsignedLongValue)value).GetUInt64());
                break;

            // The cast rounds to the nearest Single, and a Double beyond the Single range becomes
            // infinity.
            case VariantType.Double:
                SetSingle((Single)((DoubleValue)value).GetValue());
                break;

            case VariantType.Enum:
                SetSingle(Convert.ToSingle(((EnumValue)value).GetEnum()));
                break;

            // Unboxing to Single accepts only a boxed Single: a boxed Int32 or Double throws
            // InvalidCastException and null throws NullReferenceException. Boolean, IntPtr and any
            // other kind without a case throw ArgumentOutOfRangeException.
            case VariantType.Object:
                SetSingle((Single)((ObjectValue)value).GetObject());
                break;

            default:
                throw new ArgumentOutOfRangeException();
        }

        return this;
    }
}

sealed class UnsignedLongValue : Value
{
    UInt64 m_value;

    public UnsignedLongValue()
    {}

    public UInt64 GetUInt64()
    {
        return m_value;
    }

    public void SetUInt64(UInt64 value)
    {
        m_value = value;
    }

    public override object ReadValue() { return GetUInt64(); }

    public override void WriteValue(
        object value)
    {
        // Signed and floating-point boxed values are cast rather than converted; in an unchecked
        // context an Int32 of -1 becomes 18446744073709551615, where Convert.ToUInt64 would throw
        // OverflowException.
        if (value is Int16)
        {
            SetUInt64((UInt64)(Int16)value);
            return;
        }

        if (value is Int32)
        {
            SetUInt64((UInt64)(Int32)value);
            return;
        }

        if (value is Int64)
        {
            SetUInt64((UInt64)(Int64)value);
            return;
        }

        if (value is Single)
        {
            SetUInt64((UInt64)(Single)value);
            return;
        }

        if (value is Double)
        {
            SetUInt64((UInt64)(Double)value);
            return;
        }

        // Every other type, such as a Byte, a UInt32 or a numeric string, goes through
        // Convert.ToUInt64, which throws OverflowException for a negative number and
        // FormatException for text that is not a number; null gives 0.
        SetUInt64(Convert.ToUInt64(value));
    }

    public override Value Clone()
    {
        UnsignedLongValue holder = new UnsignedLongValue();
        holder.SetUInt64(m_value);

        holder.SetSourceType(GetSourceType());
        return holder;
    }

    public override VariantType Kind() { return VariantType.UInt64; }

    public override Value CopyFrom(Value value)
    {
        SetSourceType(value.GetSourceType());

        switch (value.Kind())
        {
            // True becomes 1 and false becomes 0.
            case VariantType.Boolean:
                SetUInt64(Convert.ToByte(((BooleanValue)value).GetBool()));
                break;

            case VariantType.Byte:
                SetUInt64(((ByteValue)value).GetByte());
                break;

            // Signed sources are cast, so negative values are reinterpreted in the same way as in
            // WriteValue rather than rejected.
            case VariantType.Int16:
                SetUInt64((UInt64)((Int16Value)value).GetValue());
                break;

            case VariantType.Int32:
                SetUInt64((UInt64)((Int32Value)value).GetValue());
                break;

            case VariantType.SByte:
                SetUInt64((UInt64)((SByteValue)value).GetValue());
                break;

            case VariantType.UInt16:
                SetUInt64(((UShortValue)value).GetValue());
                break;

            case VariantType.UInt32:
                SetUInt64(((UInt32Value)value).GetValue());
                break;

            case VariantType.Int64:
                SetUInt64((UInt64)((Int64Value)value).GetValue());
                break;

            case VariantType.UInt64:
                SetUInt64(((UnsignedLongValue)value).GetUInt64());
                break;

            case VariantType.Enum:
                SetUInt64(Convert.ToUInt64(((EnumValue)value).GetEnum()));
                break;

            // Unlike SingleValue, the Object case goes through Convert, so any boxed numeric type
            // is accepted.
            case VariantType.Object:
                SetUInt64(Convert.ToUInt64(((ObjectValue)value).GetObject()));
                break;

            // IntPtr is read through Int64 before the cast, so its signed value decides the
            // result.
            case VariantType.IntPtr:
                SetUInt64((UInt64)(Int64)((IntPtrValue)value).GetValue());
                break;

            case VariantType.UIntPtr:
                SetUInt64((UInt64)((UIntPtrValue)value).GetValue());
                break;

            // Floating-point sources lose their fraction: 3.9 becomes 3.
            case VariantType.Single:
                SetUInt64((UInt64)((SingleValue)value).GetSingle());
                break;

            case VariantType.Double:
                SetUInt64((UInt64)((DoubleValue)value).GetValue());
                break;

            default:
                throw new ArgumentOutOfRangeException();
        }

        return this;
    }
}

sealed class ByteValue : Value
{
    Byte m_value;

    public ByteValue()
    {}

    public Byte GetByte()
    {
        return m_value;
    }

    public void SetByte(Byte value)
    {
        m_value = value;
    }

    public override Value Clone()
    {
        ByteValue holder = new ByteValue();
        holder.SetByte(m_value);

        holder.SetSourceType(GetSourceType());
        return holder;
    }

    public override object ReadValue() { return GetByte(); }

    public override void WriteValue(
        object value)
    {
        // Each wider numeric type is cast, which keeps only the low eight bits in an unchecked
        // context: an Int32 of 300 becomes 44 and -1 becomes 255.
        if (value is Int16)
        {
            SetByte((Byte)(Int16)value);
            return;
        }

        if (value is Int32)
        {
            SetByte((Byte)(Int32)value);
            return;
        }

        if (value is Int64)
        {
            SetByte((Byte)(Int64)value);
            return;
        }

        if (value is UInt16)
        {
            SetByte((Byte)(UInt16)value);
            return;
        }

        if (value is UInt32)
        {
            SetByte((Byte)(UInt32)value);
            return;
        }

        if (value is UInt64)
        {
            SetByte((Byte)(UInt64)value);
            return;
        }

        // Floating-point values drop their fraction, so 3.7 becomes 3.
        if (value is Single)
        {
            SetByte((Byte)(Single)value);
            return;
        }

        if (value is Double)
        {
            SetByte((Byte)(Double)value);
            return;
        }

        // Other types, Byte and SByte among them, go through Convert.ToByte, which throws
        // OverflowException outside 0 to 255 rather than wrapping; null gives 0.
        SetByte(Convert.ToByte(value));
    }

    public override VariantType Kind() { return VariantType.Byte; }

    public override Value CopyFrom(Value value)
    {
        SetSourceType(value.GetSourceType());

        switch (value.Kind())
        {
            // True becomes 1 and false becomes 0.
            case VariantType.Boolean:
                SetByte(Convert.ToByte(((BooleanValue)value).GetBool()));
                break;

            case VariantType.Byte:
                SetByte(((ByteValue)value).GetByte());
                break;

            case VariantType.Int16:
                SetByte((Byte)((Int16Value)value).GetValue());
                break;

            case VariantType.Int32:
                SetByte((Byte)((Int32Value)value).GetValue());
                break;

            case VariantType.Int64:
                SetByte((Byte)((Int64Value)value).GetValue());
                break;

            case VariantType.SByte:
                SetByte((Byte)((SByteValue)value).GetValue());
                break;

            case VariantType.Enum:
                SetByte(Convert.ToByte(((EnumValue)value).GetEnum()));
                break;

            case VariantType.Double:
                SetByte((Byte)((DoubleValue)value).GetValue());
                break;

            case VariantType.Single:
                SetByte((Byte)((SingleValue)value).GetSingle());
                break;

            // IntPtr passes through Int32 and UIntPtr through UInt32 before the final narrowing to
            // the low byte.
            case VariantType.IntPtr:
                SetByte((Byte)(Int32)((IntPtrValue)value).GetValue());
                break;

            case VariantType.UIntPtr:
                SetByte((Byte)(UInt32)((UIntPtrValue)value).GetValue());
                break;

            case VariantType.UInt16:
                SetByte((Byte)((UShortValue)value).GetValue());
                break;

            case VariantType.UInt32:
                SetByte((Byte)((UInt32Value)value).GetValue());
                break;

            case VariantType.UInt64:
                SetByte((Byte)((UnsignedLongValue)value).GetUInt64());
                break;

            // The Object case uses Convert.ToByte, so a boxed Int32 of 300 throws
            // OverflowException here, while the Int32 case above stores 44.
            case VariantType.Object:
                SetByte(Convert.ToByte(((ObjectValue)value).GetObject()));
                break;

            default:
                throw new ArgumentOutOfRangeException();
        }

        return this;
    }
}
