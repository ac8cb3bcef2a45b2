/*
 * Turns an address lookup reply into wallet totals and a flat transaction list. FromJson converts
 * the balances from base units to coins. It then adds unconfirmed references before confirmed ones
 * through AddTransaction, which sets the type, status and timestamp for each one.
 */
using System.Collections.ObjectModel;
using Newtonsoft.Json;

namespace QuaviNix.Model
{
	public class WalletTransactionAPIResponse
	{
		public ObservableCollection<Transaction> Transactions = new ObservableCollection<Transaction>();
		public double Pending { get; set; }
		public double ConfirmedBalance { get; set; }

		public static WalletTransactionAPIResponse FromJson(string response)
		{
			var result = new WalletTransactionAPIResponse();

			BlockCypherAddressResponse addressResponse = JsonConvert.DeserializeObject<BlockCypherAddressResponse>(response);

			// Multiplying by 1e-8 turns base units into coins: 250000 becomes 0.0025.
			result.Pending = (addressResponse.unconfirmed_balance) * 0.00000001;
			result.ConfirmedBalance = (addressResponse.balance) * 0.00000001;

			if (addressResponse.unconfirmed_txrefs != null)
			{
				foreach (Txref txref in addressResponse.unconfirmed_txrefs)
				{
					AddTransaction(result, txref);
				}
			}

			if (addressResponse.txrefs != null)
			{
				foreach (Txref txref in addressResponse.txrefs)
				{
					AddTransaction(result, txref);
				}
			}

			return result;
		}

		private static void AddTransaction(WalletTransactionAPIResponse res, Txref txref)
		{
			var transaction = new Transaction();
			transaction.Hash = txref.tx_hash;
			transaction.Confirmations = txref.confirmations;
			transaction.Block = txref.block_height;
			
			transaction.Amount = txref.value * 0.00000001;
			
			// An input index of -1 means received; any other index, including 0, means sent.
			if (txref.tx_input_n == -1)
			{
				transaction.Type = TransactionType.received;
			}
			else
			{
				transaction.Type = TransactionType.sent;
			}

			// A double spend takes priority over confirmations, so a double-spent reference with 3
			// confirmations is still marked invalid.
			if (txref.double_spend)
			{
				transaction.Status = TransactionStatus.invalid;
			}
			else if (txref.confirmations >= 1)
			{
				transaction.Status = TransactionStatus.confirmed;
			}
			else
			{
				transaction.Status = TransactionStatus.unconfirmed;
			}

			// Confirmed references must carry a confirmed time and unconfirmed ones a received
			// time, since .Value is read without a check; invalid ones keep the default TimeStamp.
			if (transaction.Status == TransactionStatus.confirmed)
			{
				transaction.TimeStamp = txref.confirmed.Value;
			}
			else if (transaction.Status == TransactionStatus.unconfirmed)
			{
				transaction.TimeStamp = txref.received.Value;
			}

			res.Transactions.Add(transaction);
		}
	}
}
