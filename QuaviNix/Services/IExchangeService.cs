/*
 * Asynchronously fetches current exchange rates and their history as API responses.
 */
using System.Threading.Tasks;
using QuaviNix.Model;

namespace QuaviNix.Services
{
	public interface IExchangeService
	{
		Task<SimpleApiResponse> GetRates();

		Task<HistoricalApiResponse> GetHistorical();
	}
}
