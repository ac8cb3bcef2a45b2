/*
 * Stands in for a live exchange service by returning canned rate and historical-chart responses
 * after a fixed wait. Each method starts a thread-pool task that blocks for a set delay, then
 * parses a hard-coded JSON string through the model's FromJson.
 */
using System;
using System.Threading.Tasks;
using QuaviNix.Model;

namespace QuaviNix.Services
{
    public partial class MockExchangeService : IExchangeService
    {
        string RatesExampleJson = "{\"timestamp\":\"14:30\",\"success\":false,\"DolarTodayCompleto\":{\"USD\":\"102506.49052871\",\"EUR\":\"114809.26539307\",\"TIMESTAMP\":\"2023-01-27 17:41:06\",\"VERSION\":\"2\"},\"gox\":{\"ultimo\":\"1995.22000\",\"timestamp\":\"14:30\"},\"gox1DToday\":{\"ultimo\":\"1995.22000\",\"timestamp\":\"14:30\"}}";
        string HistoricalExampleJson = "{\"status\":\"success\",\"data\":{\"DolarTodayGrafico7D\":{\"Change\":[4.64,4.64,0.21,0.1,0.1,-0.15,0.2],\"Latest\":\"7.47\",\"ChangePercentage\":[0.21,0.21,0.01,0,0,-0.01,0.01],\"Close_TIMESTAMP\":\"2015-06-26 16:30:00\",\"Open\":[\"2.82\",\"2.82\",\"2.87\",\"2.86\",\"2.85\",\"2.76\",\"2.73\"],\"High\":[\"3.97\",\"3.98\",\"2.87\",\"2.86\",\"2.85\",\"2.9\",\"2.73\"],\"Low\":[\"2.82\",\"2.82\",\"2.81\",\"2.82\",\"2.71\",\"2.67\",\"2.68\"]}},\"total_responses\":5340,\"errors\":[],\"total_packs\":536}";
        
        public Task<SimpleApiResponse> GetRates()
        {
            return Task.Run(() =>
            {
                // Blocks the pool thread for four seconds with Wait rather than awaiting, so the
                // returned task completes only after the delay and the parse.
                Task.Delay(TimeSpan.FromSeconds(4)).Wait();
                return SimpleApiResponse.FromJson(RatesExampleJson);
            });
        }

        public Task<HistoricalApiResponse> GetHistorical()
        {
             return Task.Run(() =>
            {
                // Same blocking pattern with eight seconds, so historical data arrives twice as
                // late as rates.
                Task.Delay(TimeSpan.FromSeconds(8)).Wait();
                return HistoricalApiResponse.FromJson(HistoricalExampleJson);
            });
        }
    }
}
