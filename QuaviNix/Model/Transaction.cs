/*
 * Flattened record of one wallet transaction. WalletTransactionAPIResponse.AddTransaction fills it
 * with Amount in whole coins and leaves TimeStamp at its default for invalid ones.
 */
using System;
using System.Net.Http;
using Newtonsoft.Json;

namespace QuaviNix.Model
{
	public class Transaction
	{
		public DateTimeOffset TimeStamp { get; set; }
		public string Hash { get; set; }
		public string data { get; set; }
		public TransactionType Type { get; set; }
		public TransactionStatus Status { get; set; }
		public int Confirmations { get; set; }
		public int Block { get; set; }
		public double Amount { get; set; }
	}
}
