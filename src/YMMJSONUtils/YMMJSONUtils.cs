/*
 * Declares three enums for JSON value kinds and number widths; their defaults are Double, UInt64
 * and Object.
 */
using System;

namespace YMMJSONUtils
{
    public enum FloatSize
    {
        Double,
        Single
    }

    public enum IntegerSize
    {
        UInt64,
        Int64,
        UInt32,
        Int32,
        UInt16,
        Int16,
        UInt8,
        Int8
    }

    public enum JObjectKind
    {
        Object,
        Array,
        String,
        Number,
        Boolean,
        Null
    }
}
