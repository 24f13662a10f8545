/*
 * Tests value wrappers: conversion between kinds through CopyFrom, rejection of kinds a switch
 * does not name, in-place struct copying, and Clone.
 */
using System;
using Xunit;

public sealed class ValueTests
{
    /// <summary>
    /// Mixes a value field and a reference field so the copy of both can be checked.
    /// </summary>
    struct Pair
    {
        public int Number;
        public string Name;
    }

    [Fact]
    public void CopyFromConvertsEachKindAsItsCastsDo()
    {
        Int32Value int32 = new Int32Value();
        int32.SetValue(300);
        int32.SetSourceType(typeof(int));
        Int16Value int16 = new Int16Value();
        int16.SetValue(-2);
        SByteValue signedByte = new SByteValue();
        signedByte.SetValue(-1);
        EnumValue enumeration = new EnumValue();
        enumeration.SetEnum(DayOfWeek.Friday);

        ByteValue fromInt32 = (ByteValue)new ByteValue().CopyFrom(int32);
        // 300 cast to byte wraps to 44 (300 − 256), and the source type is carried over.
        Assert.Equal(44, fromInt32.GetByte());
        Assert.Equal(typeof(int), fromInt32.GetSourceType());
        // Short −2 cast to ulong gives ulong.MaxValue − 1.
        Assert.Equal(ulong.MaxValue - 1, ((UnsignedLongValue)new UnsignedLongValue().CopyFrom(int16)).GetUInt64());
        Assert.Equal(-1f, ((SingleValue)new SingleValue().CopyFrom(signedByte)).GetSingle());
        // DayOfWeek.Friday has the value 5.
        Assert.Equal(5, ((ByteValue)new ByteValue().CopyFrom(enumeration)).GetByte());
    }

    [Fact]
    public void CopyFromRefusesAKindThatItsSwitchDoesNotName()
    {
        Assert.Throws<ArgumentOutOfRangeException>(() => new ArrayValue().CopyFrom(new BooleanValue()));
        Assert.Throws<ArgumentOutOfRangeException>(() => new SingleValue().CopyFrom(new ValueTypeValue(1)));
    }

    [Fact]
    public void ValueTypeValueRefusesAReferenceTypeAndCopiesTheFieldsOfAStructIntoItsOwn()
    {
        // A string is a reference type, so it is rejected.
        Assert.Throws<ArgumentException>(() => new ValueTypeValue("text"));

        ValueTypeValue target = new ValueTypeValue(new Pair());
        object box = target.GetValue();
        target.CopyFrom(new ValueTypeValue(new Pair { Number = 7, Name = "seven" }));

        // CopyFrom writes into the existing box rather than replacing it.
        Assert.Same(box, target.GetValue());
        Assert.Equal(7, ((Pair)box).Number);
        Assert.Equal("seven", ((Pair)box).Name);
    }

    [Fact]
    public void CloneKeepsTheValueAndTheSourceType()
    {
        ByteValue value = new ByteValue();
        value.SetByte(9);
        value.SetSourceType(typeof(short));

        ByteValue clone = (ByteValue)value.Clone();

        // The clone is a separate object that keeps the byte and the source type.
        Assert.NotSame(value, clone);
        Assert.Equal(9, clone.GetByte());
        Assert.Equal(typeof(short), clone.GetSourceType());
    }
}
