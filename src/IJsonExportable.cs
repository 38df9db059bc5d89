/// <summary>
/// A map object that the map editor writes to the map's JSON file.
/// </summary>
public interface IJsonExportable
{
	JSONObject GetJsonObject();
}
