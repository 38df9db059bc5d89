namespace IXDETIX
{
	/// <summary>
	/// A failure reported to the game's callers: where it came from, its code and a message.
	/// </summary>
	public class Error
	{
		public enum Type
		{
			Rest,
		}

		public readonly Type type;
		public readonly int code;
		public readonly string message;

		public Error(Type type, int code, string message)
		{
			this.type = type;
			this.code = code;
			this.message = message;
		}

		public override string ToString()
		{
			return string.Format("{0} error {1}: {2}", type, code, message);
		}
	}
}
