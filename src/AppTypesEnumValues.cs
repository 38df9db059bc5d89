using System;
using System.Linq;

/// <summary>
/// The values of the game's enums, read once.
/// </summary>
public static class AppTypesEnumValues
{
	public static readonly EPerkType[] EPerkTypeValues = Enum.GetValues(typeof(EPerkType)).Cast<EPerkType>().Distinct().ToArray();
}
