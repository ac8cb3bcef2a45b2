/*
 * Holds the JSON "timestamp" value as a 64-bit integer.
 */
using Newtonsoft.Json;

namespace QuaviNix.Model {
    public class Time {
        [JsonProperty("timestamp")]
        public long Timestamp { get; set; }
    }
}
