/// <summary>
/// A key/value pair of two strings, held as a value type.
/// </summary>
public struct StringParam
{
	public string Key;
	public string Value;
	
	public StringParam( string key, string val )
	{
		Key = key;
		Value = val;
	}
}
