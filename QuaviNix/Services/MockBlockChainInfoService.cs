/*
 * Stands in for the HTTP blockchain service by returning fixed JSON after a delay. The JSON is
 * parsed through the same FromJson methods the real service uses, so view models can be exercised
 * without the network. The Wallet argument is ignored, so every wallet gets the same details and
 * the same transaction list.
 */
using System.Threading.Tasks;
using QuaviNix.Model;

namespace QuaviNix.Services
{
	class MockBlockChainInfoService : IBlockChainInfoService
	{

		/// <summary>
		/// Canned balance summary: total_received 4433416 and total_sent 0, so balance and
		/// final_balance are both 4433416, with 7 transactions and nothing unconfirmed. BlockCypher
		/// reports these amounts in satoshis.
		/// </summary>
		string WalletDetailsExampleJson = "{\"address\": \"1DEP8i3QJCsomS4BSMY2RpU1upv62aGvhD\",\"total_received\": 4433416,\"total_sent\": 0,\"balance\": 4433416,\"unconfirmed_balance\": 0,\"final_balance\": 4433416,\"n_tx\": 7,\"unconfirmed_n_tx\": 0,\"final_n_tx\": 7}";
		/// <summary>
		/// Canned transaction list where total received equals total sent, so the balance is 0. The
		/// six txrefs come in pairs: an entry with tx_input_n -1 receives a value, and a later
		/// entry with tx_output_n -1 spends the same value, its hash matching the first entry's
		/// spent_by.
		/// </summary>
		string WalletTransactionsExampleJson = "{  \"address\": \"16N7aELDpJ35qoexq9eMyKGUYXdbL2mCuB\",  \"total_received\": 1683255,  \"total_sent\": 1683255,  \"balance\": 0,  \"unconfirmed_balance\": 0,  \"final_balance\": 0,  \"n_tx\": 6,  \"unconfirmed_n_tx\": 0,  \"final_n_tx\": 6,  \"txrefs\": [    {      \"tx_hash\": \"b0d47ce81c1a4566f708fc3aa612b89ad34f58d82cb625e01f094d8964f14629\",      \"block_height\": 545733,      \"tx_input_n\": 34,      \"tx_output_n\": -1,      \"value\": 15990,      \"ref_balance\": 0,      \"confirmations\": 74624,      \"confirmed\": \"2018-10-14T15:55:55Z\",      \"double_spend\": false    },    {      \"tx_hash\": \"7383b9c6aa53009c5e0cf307786c1711bcf7b8cd2cb9c1a3ca253bfb96ba7c93\",      \"block_height\": 545681,      \"tx_input_n\": -1,      \"tx_output_n\": 1,      \"value\": 15990,      \"ref_balance\": 15990,      \"spent\": true,      \"spent_by\": \"b0d47ce81c1a4566f708fc3aa612b89ad34f58d82cb625e01f094d8964f14629\",      \"confirmations\": 74676,      \"confirmed\": \"2018-10-14T05:05:53Z\",      \"double_spend\": false    },    {      \"tx_hash\": \"b980f7d8ca859ed4aab115ad163cc3a14c95b679cd32e039c92458e39d9ca5a8\",      \"block_height\": 537735,      \"tx_input_n\": 0,      \"tx_output_n\": -1,      \"value\": 303938,      \"ref_balance\": 0,      \"confirmations\": 82622,      \"confirmed\": \"2018-08-21T03:07:33Z\",      \"double_spend\": false    },    {      \"tx_hash\": \"63c7a8a22adb6a4bbdb3e26d15d249b133a9b6d74f9d43697280ee9ce7a0dc75\",      \"block_height\": 537734,      \"tx_input_n\": -1,      \"tx_output_n\": 1,      \"value\": 303938,      \"ref_balance\": 303938,      \"spent\": true,      \"spent_by\": \"b980f7d8ca859ed4aab115ad163cc3a14c95b679cd32e039c92458e39d9ca5a8\",      \"confirmations\": 82623,      \"confirmed\": \"2018-08-21T02:55:04Z\",      \"double_spend\": false    },    {      \"tx_hash\": \"7daa7643ced5a8c3fbc3d47d644275500c02112f6c8eecf89c5c8d47644d2ec1\",      \"block_height\": 532842,      \"tx_input_n\": 0,      \"tx_output_n\": -1,      \"value\": 1363327,      \"ref_balance\": 0,      \"confirmations\": 87515,      \"confirmed\": \"2018-07-20T20:52:04Z\",      \"double_spend\": false    },    {      \"tx_hash\": \"e71e2c37398814a0f513e52ca379f013848d8e39d9439c3b33ac24f7f0db2b15\",      \"block_height\": 532840,      \"tx_input_n\": -1,      \"tx_output_n\": 1,      \"value\": 1363327,      \"ref_balance\": 1363327,      \"spent\": true,      \"spent_by\": \"7daa7643ced5a8c3fbc3d47d644275500c02112f6c8eecf89c5c8d47644d2ec1\",      \"confirmations\": 87517,      \"confirmed\": \"2018-07-20T20:31:40Z\",      \"double_spend\": false    }  ],  \"tx_url\": \"https://api.blockcypher.com/v1/btc/main/txs/\"}";

		/// <summary>
		/// Wraps the work in Task.Run, so the caller gets a Task to await just as it would from the
		/// HTTP version.
		/// </summary>
		public Task<WalletDetailsApiResponse> GetWalletDetailsAsync(Wallet w)
		{
			//Mock Entry
			return Task.Run(() =>
			{
				// Blocks the pool thread for 3 seconds to mimic network latency before parsing, so
				// details arrive after the 1-second transactions mock.
				Task.Delay(System.TimeSpan.FromSeconds(3)).Wait();
				return WalletDetailsApiResponse.FromJson(WalletDetailsExampleJson);
			});
		}

		public Task<WalletTransactionAPIResponse> GetWalletTransactionsAsync(Wallet w)
		{
			//Mock Entry
			return Task.Run(() =>
			{
				// Waits only 1 second, so in a combined refresh the transaction list completes
				// before the details.
				Task.Delay(System.TimeSpan.FromSeconds(1)).Wait();
				return WalletTransactionAPIResponse.FromJson(WalletTransactionsExampleJson);
			});
		}
	}
}
