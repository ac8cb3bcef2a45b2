// Stand-in for the blockchain service, api.blockcypher.com: balances and transaction references of
// the addresses in ledger.json, computed from their transactions. A transaction with no
// confirmations is unconfirmed; a double spend counts in no total.
using System.Text.Json;

namespace Services
{
    public sealed class BlockchainService
    {
        const string AddressPath = "/v1/btc/main/addrs/";

        readonly Dictionary<string, List<LedgerEntry>> _ledger;

        public BlockchainService(string ledgerJson)
        {
            _ledger = JsonSerializer.Deserialize<Dictionary<string, List<LedgerEntry>>>(ledgerJson);
        }

        public Response Serve(Request request)
        {
            if (!request.Target.StartsWith(AddressPath))
                return new Response(404, new { error = "no such path" });
            // Everything after the prefix is taken as the address, so a query string such as
            // ?limit=50, which BlockCypher accepts on this path, stays part of the address and the
            // lookup below answers 404.
            var path = request.Target.Substring(AddressPath.Length);
            bool balanceOnly = path.EndsWith("/balance");
            var address = balanceOnly ? path.Substring(0, path.Length - "/balance".Length) : path;
            if (!_ledger.TryGetValue(address, out var entries))
                return new Response(404, new { error = "Address " + address + " not found." });

            var valid = entries.Where(e => !e.double_spend).ToList();
            long Sum(IEnumerable<LedgerEntry> list) => list.Sum(e => e.received ? e.value : -e.value);
            long balance = Sum(valid.Where(e => e.confirmations > 0));
            long unconfirmed = Sum(valid.Where(e => e.confirmations == 0));
            var reply = new Dictionary<string, object>
            {
                ["address"] = address,
                ["total_received"] = valid.Where(e => e.received).Sum(e => e.value),
                ["total_sent"] = valid.Where(e => !e.received).Sum(e => e.value),
                ["balance"] = balance,
                ["unconfirmed_balance"] = unconfirmed,
                ["final_balance"] = balance + unconfirmed,
                ["n_tx"] = entries.Count(e => e.confirmations > 0),
                ["unconfirmed_n_tx"] = entries.Count(e => e.confirmations == 0),
                ["final_n_tx"] = entries.Count,
            };
            if (!balanceOnly)
            {
                reply["txrefs"] = entries.Where(e => e.confirmations > 0).Select(Txref).ToList();
                reply["unconfirmed_txrefs"] = entries.Where(e => e.confirmations == 0).Select(Txref).ToList();
            }
            return new Response(200, reply);
        }

        /// <summary>
        /// A received amount is an output of the transaction to this address (no input index), a
        /// spent one an input from it.
        /// </summary>
        static object Txref(LedgerEntry e) => new
        {
            tx_hash = e.hash,
            block_height = e.block,
            tx_input_n = e.received ? -1 : 0,
            tx_output_n = e.received ? 0 : -1,
            e.value,
            e.confirmations,
            confirmed = e.confirmations > 0 ? e.time : null,
            received = e.time,
            e.double_spend,
        };

        public sealed class LedgerEntry
        {
            public string hash { get; set; }
            public int block { get; set; }
            public long value { get; set; }
            public bool received { get; set; }
            public int confirmations { get; set; }
            public string time { get; set; }
            public bool double_spend { get; set; }
        }
    }
}
