/*
 * Rounds, formats and converts amounts between BTC and the fiat currencies of CurrencyType. The
 * Pretty methods first call the Approximate methods and then format the result. Conversions read
 * rates from the shared ExchangeModel.SimpleAPIResponse and return 0 until it has been set.
 * AvailableCurrencies is built once from the enum, and AvailableFiatCurrencies is a lazily made
 * copy of it with its first entry removed.
 */
using QuaviNix.Model;
using System;
using System.Collections.Generic;
using System.Linq;

namespace QuaviNix.Helpers
{
    class CurrencyUtils
    {

        public const int FiatDecimals = 3;

        /// <summary>
        /// Keeps the enum's declaration order and leaves out only VEF, so VES is the Venezuelan
        /// entry offered to users.
        /// </summary>
        public static readonly List<string> AvailableCurrencies =
            Enum.GetValues(typeof(CurrencyType)).Cast<CurrencyType>()
            .Where(v => !v.ToString().Equals(CurrencyType.VEF.ToString()))
            .Select(v => v.ToString()).ToList();

        private static List<string> _AvailableFiatCurrencies = null;

        /*available fiat currencies excluding Crypto at first position*/
        public static List<string> AvailableFiatCurrencies
        {
            get
            {
                if (_AvailableFiatCurrencies ==  null)
                {
                    // The list is copied so AvailableCurrencies keeps its first entry. The same
                    // instance is returned on later calls, so any changes a caller makes to it
                    // persist.
                    _AvailableFiatCurrencies = new List<string>(AvailableCurrencies);
                    _AvailableFiatCurrencies.RemoveAt(0);
                }
                return _AvailableFiatCurrencies;
            }
        }

        public static double BTCApproximate(double btc, bool truncate = false)
        {
            if (truncate)
            {
                // Cuts toward zero rather than rounding: 0.123456789 gives 0.12345678. Decimal
                // keeps an amount such as 0.29 exact, so no satoshi is lost.
                return (double)(Math.Truncate((decimal)btc * 100000000) / 100000000);
            }
            else
            {
                // Rounds to the nearest value instead of cutting: 0.123456789 gives 0.12345679.
                return Math.Round(btc, 8);
            }
        }

        public static double FiatApproximate(double fiat, bool truncate = false)
        {
            if (truncate)
            {
                // Keeps two decimals, unlike rounding's three: 12.3456 gives 12.34, and 0.29
                // stays 0.29.
                return (double)(Math.Truncate((decimal)fiat * 100) / 100);
            }
            else
            {
                // Math.Round uses banker's rounding at midpoints. For example, 12.3456 becomes
                // 12.346.
                return Math.Round(fiat, FiatDecimals);
            }
        }

        public static string BTCPretty(double btc, bool truncate = false)
        {
            btc = BTCApproximate(btc, truncate);
            // "N8" always prints eight decimals and uses the current culture's group separator, so
            // 1234.5 shows as "1,234.50000000" under en-US.
            return btc.ToString("N8");
        }

        public static string FiatPretty(double fiat, bool truncate = false, int decimals = FiatDecimals)
        {
            fiat = FiatApproximate(fiat, truncate);
            // The value is already rounded to FiatDecimals, so if decimals is above 3 only zeros
            // are added. If it is below 3, the amount is rounded a second time.
            return fiat.ToString("N" + decimals);
        }

        public static double BTCFromCurrency(double amount, CurrencyType currency)
        {
            double btc = 0;
            // Until rates arrive, every conversion returns 0.
            if (ExchangeModel.SimpleAPIResponse != null)
            {
                double baseAmountPerBTC;
                switch (currency)
                {
                    case CurrencyType.EUR:
                        baseAmountPerBTC = ExchangeModel.SimpleAPIResponse.Btc.Eur;
                        break;
                    case CurrencyType.USD:
                        baseAmountPerBTC = ExchangeModel.SimpleAPIResponse.Btc.Usd;
                        break;
                    case CurrencyType.VEF:
                        baseAmountPerBTC = ExchangeModel.SimpleAPIResponse.Btc.Vef;
                        break;
                    case CurrencyType.ARS:
                        baseAmountPerBTC = ExchangeModel.SimpleAPIResponse.Btc.Ars;
                        break;
                    case CurrencyType.VES:
                        baseAmountPerBTC = ExchangeModel.SimpleAPIResponse.Btc.Ves;
                        break;
                    default:
                        // BTC and any other unlisted currency use a rate of 1, so the amount is
                        // returned unchanged.
                        baseAmountPerBTC = 1; //Crypto
                        break;
                }

                // Divides by the price of one BTC. At 30000 EUR per BTC, 15 EUR gives 0.0005 BTC.
                // A rate of 0 gives infinity.
                btc = amount * (1 / baseAmountPerBTC);
            }
            return btc;
        }

        public static double CurrencyFromBTC(double btc, CurrencyType currency)
        {
            double amount = 0;
            if (ExchangeModel.SimpleAPIResponse != null)
            {
                // There is no default case, so a currency that isn't listed leaves the amount at
                // 0.
                switch (currency)
                {
                    case CurrencyType.EUR:
                        amount = btc * ExchangeModel.SimpleAPIResponse.Btc.Eur;
                        break;
                    case CurrencyType.USD:
                        amount = btc * ExchangeModel.SimpleAPIResponse.Btc.Usd;
                        break;
                    case CurrencyType.VEF:
                        amount = btc * ExchangeModel.SimpleAPIResponse.Btc.Vef;
                        break;
                    case CurrencyType.ARS:
                        amount = btc * ExchangeModel.SimpleAPIResponse.Btc.Ars;
                        break;
                    case CurrencyType.VES:
                        amount = btc * ExchangeModel.SimpleAPIResponse.Btc.Ves;
                        break;
                    case CurrencyType.BTC:
                        amount = btc; //Crypto
                        break;
                }
            }
            return amount;
        }

        /// <summary>
        /// Takes a BTC amount, converts it to the currency and then formats it. PrettyString below
        /// formats an amount that is already in that currency.
        /// </summary>
        public static string PrettyStringFromBTC(double btc, CurrencyType currency)
        {
            string amountString;
            if (currency == CurrencyType.BTC)
            {
                amountString = BTCPretty(btc);
            }
            else
            {
                double fiat = CurrencyFromBTC(btc, currency);
                amountString = FiatPretty(fiat);
            }
            return amountString;
        }

        public static string PrettyString(double amount, CurrencyType currency)
        {
            string amountString;
            if (currency == CurrencyType.BTC)
            {
                amountString = BTCPretty(amount);
            }
            else
            {
                amountString = FiatPretty(amount);
            }
            return amountString;
        }
    }
}
