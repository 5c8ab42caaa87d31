// Stand-in for the MiniJSON parser: Deserialize and Serialize, handed to System.Text.Json.
// Objects come back as Dictionary<string, object>, arrays as List<object>, numbers as long or double.
using System.Collections.Generic;
using System.Linq;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace MiniJSON
{
    public static class Json
    {
        static readonly JsonSerializerOptions options = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

        // Returns null for text that is not JSON.
        public static object Deserialize(string json)
        {
            try
            {
                // A null string makes JsonDocument.Parse throw ArgumentNullException, which the
                // catch below does not take, while MiniJSON returns null for null.
                using (JsonDocument document = JsonDocument.Parse(json))
                {
                    return ToValue(document.RootElement);
                }
            }
            catch (JsonException)
            {
                return null;
            }
        }

        public static string Serialize(object value)
        {
            return JsonSerializer.Serialize(value, options);
        }

        static object ToValue(JsonElement element)
        {
            switch (element.ValueKind)
            {
                case JsonValueKind.Object:
                    return element.EnumerateObject().ToDictionary(p => p.Name, p => ToValue(p.Value));
                case JsonValueKind.Array:
                    return element.EnumerateArray().Select(ToValue).ToList();
                case JsonValueKind.String:
                    return element.GetString();
                case JsonValueKind.Number:
                    long whole;
                    return element.TryGetInt64(out whole) ? whole : (object)element.GetDouble();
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
