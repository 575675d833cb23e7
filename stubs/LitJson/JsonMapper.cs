// Stand-in for LitJson's JsonMapper: ToObject parses JSON text into JsonData with System.Text.Json.
using System.Text.Json;

namespace LitJson
{
    public static class JsonMapper
    {
        // Throws on text that is not JSON, as LitJson does.
        public static JsonData ToObject(string json)
        {
            using (JsonDocument doc = JsonDocument.Parse(json))
            {
                return Read(doc.RootElement);
            }
        }

        static JsonData Read(JsonElement e)
        {
            switch (e.ValueKind)
            {
                case JsonValueKind.Object:
                    JsonData obj = new JsonData();
                    obj.SetJsonType(JsonType.Object);
                    foreach (JsonProperty p in e.EnumerateObject())
                    {
                        obj[p.Name] = Read(p.Value);
                    }
                    return obj;
                case JsonValueKind.Array:
                    JsonData arr = new JsonData();
                    arr.SetJsonType(JsonType.Array);
                    foreach (JsonElement item in e.EnumerateArray())
                    {
                        arr.Add(Read(item));
                    }
                    return arr;
                case JsonValueKind.String:
                    return new JsonData(e.GetString());
                case JsonValueKind.Number:
                    int i;
                    long l;
                    if (e.TryGetInt32(out i)) return new JsonData(i);
                    if (e.TryGetInt64(out l)) return new JsonData(l);
                    return new JsonData(e.GetDouble());
                case JsonValueKind.True:
                    return new JsonData(true);
                case JsonValueKind.False:
                    return new JsonData(false);
                // A JSON null gives a JsonData of no kind here, where LitJson's ToObject gives a
                // null reference.
                default:
                    return new JsonData();
            }
        }
    }
}
