/*
 * Data shapes for an address lookup reply: balance totals in integer base units, plus confirmed
 * and unconfirmed lists of transaction references. Property names equal the JSON keys, so default
 * binding fills them without attributes.
 */
using System;
using System.Collections.Generic;

namespace QuaviNix.Model
{
	public class BlockCypherAddressResponse
	{
		public string address { get; set; }
		public long total_received { get; set; }
		public long total_sent { get; set; }
		public long balance { get; set; }
		public long unconfirmed_balance { get; set; }
		public long final_balance { get; set; }
		public int n_tx { get; set; }
		public int unconfirmed_n_tx { get; set; }
		public int final_n_tx { get; set; }
		public List<Txref> txrefs { get; set; }
		public List<Txref> unconfirmed_txrefs { get; set; }
		public string tx_url { get; set; }
	}

	public class Txref
	{
		public string tx_hash { get; set; }
		public int block_height { get; set; }
		/// <summary>
		/// WalletTransactionAPIResponse treats -1 here as an incoming transaction.
		/// </summary>
		public int tx_input_n { get; set; }
		public int tx_output_n { get; set; }
		public long value { get; set; }
		public string preference { get; set; }
		public long? ref_balance { get; set; }
		public int confirmations { get; set; }
		/// <summary>
		/// Nullable; WalletTransactionAPIResponse reads confirmed for confirmed references and
		/// received for unconfirmed ones.
		/// </summary>
		public DateTimeOffset? confirmed { get; set; }
		public DateTimeOffset? received { get; set; }
		public bool double_spend { get; set; }
		public bool? spent { get; set; }
		public string spent_by { get; set; }
	}
}
