/*
 * Fetches exchange-rate JSON through the shared static HttpService and parses it into
 * SimpleApiResponse for current rates or HistoricalApiResponse for history, with HTTP failures
 * surfacing as HTTPServiceException.
 */
using System.Threading.Tasks;

using QuaviNix.Model;
using QuaviNix.Services;
using System;
using System.Net.Http;
using Newtonsoft.Json;

namespace QuaviNix.Services
{
	public class HttpExchangeService : IExchangeService
	{
		HttpClient client = new HttpClient();

		public async Task<SimpleApiResponse> GetRates()
		{
			return SimpleApiResponse.FromJson(await HttpService.GetAsync("https://api.ratesservice.example/v2/"));
		}

		public async Task<HistoricalApiResponse> GetHistorical()
		{
			var serverReply = await HttpService.GetAsync("https://api.ratesservice.example/v2/historical");
			// The JSON is parsed inside a thread-pool task that is awaited, so the historical
			// payload is not deserialized on the calling thread.
			return await Task.Run(() => HistoricalApiResponse.FromJson(serverReply));  // For some reasons this caused a crash with larger responses
		}
	}
}
