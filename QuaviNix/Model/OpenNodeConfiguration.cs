/*
 * Persisted OpenNode API key and id prefix, stored as apiKey and idPrefix.
 */
using Newtonsoft.Json;

namespace QuaviNix.Model
{
	public class OpenNodeConfiguration
	{
		[JsonProperty("apiKey")]
		public string APIKey { get; set; }

		[JsonProperty("idPrefix")]
		public string IDPrefix { get; set; }
	}
}
