using System.Collections.ObjectModel;
using Newtonsoft.Json;

namespace QuaviNix.Model
{
	/// <summary>
	/// Turns a BlockCypher address reply into BTC amounts and a flat transaction list.
	/// </summary>
	public class WalletTransactionAPIResponse
	{
		public ObservableCollection<Transaction> Transactions = new ObservableCollection<Transaction>();
		public double Pending { get; set; }
		public double ConfirmedBalance { get; set; }

		public static WalletTransactionAPIResponse FromJson(string response)
		{
			var result = new WalletTransactionAPIResponse();

			// Uses the default settings, so the DateTimeOffset fields go through normal Json.NET
			// date parsing.
			BlockCypherAddressResponse _response = JsonConvert.DeserializeObject<BlockCypherAddressResponse>(response);

			// Satoshis to BTC: 150000000 sat * 1e-8 = 1.5.
			result.Pending = (_response.unconfirmed_balance) * 0.00000001;
			result.ConfirmedBalance = (_response.balance) * 0.00000001;

			// Unconfirmed refs are added first, so pending items come before confirmed ones in the
			// list.
			if (_response.unconfirmed_txrefs != null)
			{
				foreach (Txref txref in _response.unconfirmed_txrefs)
				{
					AddTransaction(result, txref);
				}
			}

			if (_response.txrefs != null)
			{
				foreach (Txref txref in _response.txrefs)
				{
					AddTransaction(result, txref);
				}
			}

			return result;
		}

		private static void AddTransaction(WalletTransactionAPIResponse res, Txref transaction)
		{
			var _transaction = new Transaction();
			_transaction.Hash = transaction.tx_hash;
			_transaction.Confirmations = transaction.confirmations;
			_transaction.Block = transaction.block_height;
			
			_transaction.Amount = transaction.value * 0.00000001;
			
			// tx_input_n of -1 marks an output to this address, which counts as received.
			if (transaction.tx_input_n == -1)
			{
				_transaction.Type = TransactionType.received;
			}
			else
			{
				_transaction.Type = TransactionType.sent;
			}

			// A double spend counts as invalid even when it shows confirmations.
			if (transaction.double_spend)
			{
				_transaction.Status = TransactionStatus.invalid;
			}
			else if (transaction.confirmations >= 1)
			{
				_transaction.Status = TransactionStatus.confirmed;
			}
			else
			{
				_transaction.Status = TransactionStatus.unconfirmed;
			}

			// An invalid transaction gets no timestamp and keeps the default DateTimeOffset.
			if (_transaction.Status == TransactionStatus.confirmed)
			{
				// Value throws if the reply omits the matching timestamp.
				_transaction.TimeStamp = transaction.confirmed.Value;
			}
			else if (_transaction.Status == TransactionStatus.unconfirmed)
			{
				_transaction.TimeStamp = transaction.received.Value;
			}

			res.Transactions.Add(_transaction);
		}
	}
}
