/*
 * Fetches a wallet's Bitcoin mainnet data from the BlockCypher address endpoints through
 * HttpService and parses the JSON reply. The balance summary comes from the address's /balance
 * path, and transactions come from the bare address path; HTTP failures reach the caller as
 * HTTPServiceException.
 */
using System.Threading.Tasks;

using QuaviNix.Model;
using QuaviNix.Services;
using System;
using System.Net.Http;
using Newtonsoft.Json;

namespace QuaviNix.Services
{
	class HTTPBlockChainInfoService : IBlockChainInfoService
	{
		public async Task<WalletDetailsApiResponse> GetWalletDetailsAsync(Wallet w)
		{
			var serverReply = await HttpService.GetAsync("https://api.blockcypher.com/v1/btc/main/addrs/" + w.Address + "/balance");
			return  WalletDetailsApiResponse.FromJson(serverReply);
		}

		public async Task<WalletTransactionAPIResponse> GetWalletTransactionsAsync(Wallet w)
		{
			var serverReply = await HttpService.GetAsync("https://api.blockcypher.com/v1/btc/main/addrs/" + w.Address);
			return WalletTransactionAPIResponse.FromJson(serverReply);
		}
	}
}
