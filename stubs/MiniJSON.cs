// Stand-in for MiniJSON (the Procurios JSON port for Unity, Hashtable/ArrayList flavour), on System.Text.Json.
using System;
using System.Collections;
using System.IO;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

public class MiniJSON
{
	// Objects become Hashtables, arrays ArrayLists, numbers doubles; bad JSON gives null.
	public static object JsonDecode(string json)
	{
		try
		{
			using (JsonDocument document = JsonDocument.Parse(json))
			{
				return Decode(document.RootElement);
			}
		}
		catch (JsonException)
		{
			return null;
		}
	}

	public static string JsonEncode(object json)
	{
		MemoryStream stream = new MemoryStream();
		using (Utf8JsonWriter writer = new Utf8JsonWriter(stream, new JsonWriterOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping }))
		{
			Encode(writer, json);
		}
		return Encoding.UTF8.GetString(stream.ToArray());
	}

	static object Decode(JsonElement element)
	{
		switch (element.ValueKind)
		{
			case JsonValueKind.Object:
				Hashtable hash = new Hashtable();
				foreach (JsonProperty property in element.EnumerateObject())
				{
					hash[property.Name] = Decode(property.Value);
				}
				return hash;
			case JsonValueKind.Array:
				ArrayList list = new ArrayList();
				foreach (JsonElement item in element.EnumerateArray())
				{
					list.Add(Decode(item));
				}
				return list;
			case JsonValueKind.String: return element.GetString();
			case JsonValueKind.Number: return element.GetDouble();
			case JsonValueKind.True: return true;
			case JsonValueKind.False: return false;
			default: return null;
		}
	}

	static void Encode(Utf8JsonWriter writer, object value)
	{
		switch (value)
		{
			case null: writer.WriteNullValue(); break;
			case string s: writer.WriteStringValue(s); break;
			case bool b: writer.WriteBooleanValue(b); break;
			case float f: writer.WriteNumberValue(f); break;
			case double d: writer.WriteNumberValue(d); break;
			case decimal m: writer.WriteNumberValue(m); break;
			case IDictionary dictionary:
				writer.WriteStartObject();
				foreach (DictionaryEntry entry in dictionary)
				{
					writer.WritePropertyName(entry.Key.ToString());
					Encode(writer, entry.Value);
				}
				writer.WriteEndObject();
				break;
			case IList list:
				writer.WriteStartArray();
				foreach (object item in list)
				{
					Encode(writer, item);
				}
				writer.WriteEndArray();
				break;
			default: writer.WriteNumberValue(Convert.ToInt64(value)); break;
		}
	}
}
