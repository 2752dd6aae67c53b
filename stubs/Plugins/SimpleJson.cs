// Stand-in for the SimpleJson plug-in (SimpleJson.SimpleJson, SimpleJson.JsonObject), handing on to System.Text.Json.
using System.Collections.Generic;
using System.Text.Json;

namespace SimpleJson
{
	public class JsonObject : Dictionary<string, object>
	{
	}

	public static class SimpleJson
	{
		private static readonly JsonSerializerOptions Options = new JsonSerializerOptions { IncludeFields = true };

		// Null (not an exception) when the text is not valid JSON for T.
		public static T DeserializeObject<T>(string json)
		{
			try
			{
				if (typeof(T) == typeof(JsonObject))
				{
					using (JsonDocument doc = JsonDocument.Parse(json))
						return (T)(object)(ToObject(doc.RootElement) as JsonObject);
				}
				return JsonSerializer.Deserialize<T>(json, Options);
			}
			catch (JsonException)
			{
				// SimpleJson itself throws a SerializationException for invalid JSON; this stub
				// returns default(T) instead.
				return default(T);
			}
		}

		public static string SerializeObject(object obj)
		{
			return JsonSerializer.Serialize(obj, obj == null ? typeof(object) : obj.GetType(), Options);
		}

		private static object ToObject(JsonElement e)
		{
			switch (e.ValueKind)
			{
				case JsonValueKind.Object:
					JsonObject o = new JsonObject();
					foreach (JsonProperty p in e.EnumerateObject()) o[p.Name] = ToObject(p.Value);
					return o;
				case JsonValueKind.Array:
					List<object> a = new List<object>();
					foreach (JsonElement v in e.EnumerateArray()) a.Add(ToObject(v));
					return a;
				case JsonValueKind.String:
					return e.GetString();
				case JsonValueKind.Number:
					long l;
					if (e.TryGetInt64(out l)) return l;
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
}
