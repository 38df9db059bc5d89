// Part of the game server stand-in: the writer of the game's bit streams (a snapshot's sections), the mirror of the
// game's BitBufferReader. Values follow one another with no padding, each from its most significant bit down, from the
// first byte's highest bit on: an int and a float 32 bits (a float as its IEEE bits), a long 64, a byte 8; an optional
// value is one flag bit, then the value only when the flag is 1 (null writes the flag 0: the reader keeps its value).
using System;
using System.Collections.Generic;

namespace GameServer
{
    internal sealed class BitBufferWriter
    {
        private readonly List<byte> bytes = new List<byte>();
        private int bitCount;

        public void PutBits(ulong value, int count)
        {
            for (int i = count - 1; i >= 0; i--, bitCount++)
            {
                if ((bitCount & 7) == 0) bytes.Add(0);
                if (((value >> i) & 1) == 1) bytes[bytes.Count - 1] |= (byte)(0x80 >> (bitCount & 7));
            }
        }

        public void PutBit(bool value) => PutBits(value ? 1UL : 0UL, 1);

        public void PutByte(byte value) => PutBits(value, 8);

        public void PutInt(int value) => PutBits((uint)value, 32);

        public void PutLong(long value) => PutBits((ulong)value, 64);

        public void PutFloat(float value) => PutInt(BitConverter.SingleToInt32Bits(value));

        public void PutOptionalBits(int? value, int count)
        {
            PutBit(value.HasValue);
            if (value.HasValue) PutBits((ulong)value.Value, count);
        }

        public void PutOptionalInt(int? value)
        {
            PutBit(value.HasValue);
            if (value.HasValue) PutInt(value.Value);
        }

        public void PutOptionalFloat(float? value)
        {
            PutBit(value.HasValue);
            if (value.HasValue) PutFloat(value.Value);
        }

        public byte[] ToArray() => bytes.ToArray();
    }
}
