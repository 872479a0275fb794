// Stand-in for MiniJSON (Json.Serialize / Json.Deserialize), built on System.Text.Json: objects become
// Dictionary<string, object>, arrays List<object>, numbers long (no fraction or exponent) or double.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.Json;

namespace MiniJSON {
	public static class Json {
		/// <summary>The first JSON value in json (what follows it is ignored); null for null or malformed text.</summary>
		public static object Deserialize(string json) {
			if (json == null) { return null; }
			try {
				var reader = new Utf8JsonReader(Encoding.UTF8.GetBytes(json), new JsonReaderOptions { AllowTrailingCommas = true });
				return convert(JsonElement.ParseValue(ref reader));
			} catch (JsonException) {
				return null;
			}
		}

		static object convert(JsonElement e) {
			switch (e.ValueKind) {
			case JsonValueKind.Object:
				var dict = new Dictionary<string, object>();
				foreach (JsonProperty p in e.EnumerateObject()) { dict[p.Name] = convert(p.Value); }
				return dict;
			case JsonValueKind.Array:
				var list = new List<object>();
				foreach (JsonElement item in e.EnumerateArray()) { list.Add(convert(item)); }
				return list;
			case JsonValueKind.String: return e.GetString();
			case JsonValueKind.Number:
				string raw = e.GetRawText();
				if (raw.IndexOfAny(new[] { '.', 'e', 'E' }) < 0 && e.TryGetInt64(out long l)) { return l; }
				return e.GetDouble();
			case JsonValueKind.True: return true;
			case JsonValueKind.False: return false;
			default: return null;
			}
		}

		/// <summary>Dictionaries, lists, strings, numbers, booleans and null as compact JSON; anything else as its
		/// string.</summary>
		public static string Serialize(object obj) {
			using (var stream = new MemoryStream()) {
				using (var writer = new Utf8JsonWriter(stream)) { write(writer, obj); }
				return Encoding.UTF8.GetString(stream.ToArray());
			}
		}

		static void write(Utf8JsonWriter w, object value) {
			switch (value) {
			case null: w.WriteNullValue(); break;
			case string s: w.WriteStringValue(s); break;
			case bool b: w.WriteBooleanValue(b); break;
			case char c: w.WriteStringValue(c.ToString()); break;
			case IDictionary dict:
				w.WriteStartObject();
				foreach (DictionaryEntry entry in dict) {
					w.WritePropertyName(entry.Key.ToString());
					write(w, entry.Value);
				}
				w.WriteEndObject();
				break;
			case IList list:
				w.WriteStartArray();
				foreach (object item in list) { write(w, item); }
				w.WriteEndArray();
				break;
			case float f: w.WriteRawValue(f.ToString("R", CultureInfo.InvariantCulture)); break;
			case double d: w.WriteRawValue(d.ToString("R", CultureInfo.InvariantCulture)); break;
			case decimal m: w.WriteNumberValue(m); break;
			case sbyte _: case byte _: case short _: case ushort _: case int _: case uint _: case long _: case ulong _:
				w.WriteRawValue(Convert.ToString(value, CultureInfo.InvariantCulture));
				break;
			default: w.WriteStringValue(value.ToString()); break;
			}
		}
	}
}
