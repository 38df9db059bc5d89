using System;

/// <summary>
/// Reads the game server's bit-packed buffers: values follow one another with no padding, each
/// from its most significant bit down, bits taken from the first byte's highest bit on. An int and
/// a float are 32 bits (a float as its IEEE bits), a long 64, a byte 8; an optional value is one
/// flag bit, then the value only when the flag is 1, else the previous value stands.
/// </summary>
public class BitBufferReader
{
	private byte[] buffer;
	private int bitPosition;

	public BitBufferReader()
	{
	}

	public BitBufferReader(byte[] buffer)
	{
		ResetReader(buffer);
	}

	public void ResetReader(byte[] buffer)
	{
		this.buffer = buffer;
		bitPosition = 0;
	}

	private ulong ReadBits(int count)
	{
		ulong value = 0;
		for (int i = 0; i < count; i++, bitPosition++)
		{
			int bit = (buffer[bitPosition >> 3] >> (7 - (bitPosition & 7))) & 1;
			value = (value << 1) | (uint)bit;
		}
		return value;
	}

	public bool getBit() { return ReadBits(1) == 1; }

	public byte getBits(int count) { return (byte)ReadBits(count); }

	public short get10Bits() { return (short)ReadBits(10); }

	public byte getByte() { return (byte)ReadBits(8); }

	public int getInt() { return (int)ReadBits(32); }

	public long getLong() { return (long)ReadBits(64); }

	public float getFloat() { return BitConverter.Int32BitsToSingle(getInt()); }

	public byte getOptionalByte(byte previousValue) { return getBit() ? getByte() : previousValue; }

	public byte getOptional7Bits(byte previousValue) { return getBit() ? getBits(7) : previousValue; }

	public short getOptional10Bits(short previousValue) { return getBit() ? get10Bits() : previousValue; }

	public int getOptionalInt(int previousValue) { return getBit() ? getInt() : previousValue; }

	public float getOptionalFloat(float previousValue) { return getBit() ? getFloat() : previousValue; }
}
