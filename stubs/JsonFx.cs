// A replacement for JsonFx.Json, which is not served here: the writer and reader calls that
// RakshaJson makes, handed to Newtonsoft.Json.
using Newtonsoft.Json;

namespace JsonFx.Json
{
    // No caller sets a writer option, so it carries none.
    public class JsonWriterSettings
    {
    }

    public static class JsonWriter
    {
        /// <summary>
        /// This stub ignores settings, unlike JsonFx, which applies them.
        /// </summary>
        public static string Serialize(object value, JsonWriterSettings settings)
        {
            return JsonConvert.SerializeObject(value);
        }
    }

    public static class JsonReader
    {
        public static T Deserialize<T>(string json)
        {
            return JsonConvert.DeserializeObject<T>(json);
        }
    }
}
