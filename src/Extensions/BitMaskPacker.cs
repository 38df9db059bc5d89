namespace Extensions
{
	/// <summary>
	/// One field of a packed int: the bits under its mask, shifted down to the mask's lowest bit.
	/// </summary>
	public class BitMaskPacker
	{
		private readonly uint mask;
		private readonly int shift;

		public BitMaskPacker(uint mask)
		{
			this.mask = mask;
			shift = mask == 0 ? 0 : System.Numerics.BitOperations.TrailingZeroCount(mask);
		}

		public int UnpackVariable(int value)
		{
			return (int)(((uint)value & mask) >> shift);
		}
	}
}
