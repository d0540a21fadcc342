// Stand-in for the outside MiniJSON class: only what the project calls, handing the JSON work on to System.Text.Json.
using System.Collections;
using System.Text.Encodings.Web;
using System.Text.Json;

public class MiniJSON
{
	static readonly JsonSerializerOptions options = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

	/// <summary>
	/// Dictionaries become objects, lists arrays; strings, numbers, booleans and null as they are.
	/// </summary>
	public static string jsonEncode(object json)
	{
		return JsonSerializer.Serialize(json, options);
	}

	/// <summary>
	/// Objects come back as Hashtable, arrays as ArrayList, numbers as double; null when the text
	/// is not JSON.
	/// </summary>
	public static object jsonDecode(string json)
	{
		try
		{
			using (JsonDocument doc = JsonDocument.Parse(json))
			{
				return toObject(doc.RootElement);
			}
		}
		catch (JsonException)
		{
			return null;
		}
	}

	static object toObject(JsonElement e)
	{
		switch (e.ValueKind)
		{
			case JsonValueKind.Object:
				Hashtable table = new Hashtable();
				foreach (JsonProperty p in e.EnumerateObject())
					table[p.Name] = toObject(p.Value);
				return table;
			case JsonValueKind.Array:
				ArrayList list = new ArrayList();
				foreach (JsonElement item in e.EnumerateArray())
					list.Add(toObject(item));
				return list;
			case JsonValueKind.String:
				return e.GetString();
			case JsonValueKind.Number:
				return e.GetDouble();
			case JsonValueKind.True:
				return true;
			case JsonValueKind.False:
				return false;
			default:
				return null;
		}
	}
}
