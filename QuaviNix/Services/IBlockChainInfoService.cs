/*
 * Asynchronously fetches a wallet's details and its list of transactions, each as an API response.
 */
using System.Threading.Tasks;
using QuaviNix.Model;

namespace QuaviNix.Services
{
	public interface IBlockChainInfoService
	{
		Task<WalletDetailsApiResponse> GetWalletDetailsAsync(Wallet w);

		Task<WalletTransactionAPIResponse> GetWalletTransactionsAsync(Wallet w);
	}
}
