/*
 * Shared Json.NET settings. "$"-prefixed properties are not treated as metadata, and date-like
 * strings stay strings.
 */
using QuaviNix.Model;
using Newtonsoft.Json;

namespace QuaviNix.Model {
    public class SimpleApiResponseConverter {
        public static readonly JsonSerializerSettings Settings = new JsonSerializerSettings {
            MetadataPropertyHandling = MetadataPropertyHandling.Ignore,
            DateParseHandling = DateParseHandling.None,
            };
    }
}
