/*
 * Thin JSON layer for items: Serialize passes item and settings to JsonWriter. Deserialize reads
 * into T and, on any exception, either rethrows it with its stack intact or returns null.
 */
using System;
using JsonFx.Json;

namespace raksha
{
    public static class RakshaJson
    {
        public static string Serialize(RakshaItem item, JsonWriterSettings settings)
        {
            return JsonWriter.Serialize(item, settings);
        }

        // With throwOnError false, a blob that cannot be read gives null.
        public static T Deserialize<T>(string json, bool throwOnError) where T : RakshaItem
        {
            try
            {
                return JsonReader.Deserialize<T>(json);
            }
            catch (Exception)
            {
                if (throwOnError)
                    throw;
                return null;
            }
        }
    }
}
