/*
 * Keeps a BTC amount and five fiat text entries (VEF, VES, EUR, USD, ARS) in step for a currency
 * calculator page. Every conversion passes through BTC. Editing a fiat entry converts it to BTC
 * and writes the BTC entry, and the BTC entry's setter then rewrites every other fiat entry. The
 * public currentlyEditing field names the entry the user is typing in. It decides which setter
 * starts a conversion and which entry is left alone, and that is what stops the setters from
 * calling each other in a loop. Entry colours flag text that does not parse.
 */
using Xamarin.Forms;
using QuaviNix.Helpers;
using QuaviNix.Model;
using QuaviNix.Views;

namespace QuaviNix.ViewModels
{
    class CalculatorPageViewModel : DetailPageViewModelBase
    {
        /// <summary>
        /// Must name the entry being edited before its text changes. Otherwise a fiat setter stores
        /// text without converting it, and the BTC pass can overwrite the entry the user is typing
        /// in.
        /// </summary>
        public CurrencyType currentlyEditing = CurrencyType.BTC;
        /// <summary>
        /// Red marks the entry whose text failed to parse, and gray marks the others, whose figures
        /// are then stale.
        /// </summary>
        Color ErrorEntryTextColor = Color.Red;
        Color InvalidEntryTextColor = Color.Gray;
        /// <summary>
        /// Set in the constructor from BtcEntryTextColor before anything assigns that property, so
        /// it holds the Color struct's initial value. It is used to restore every entry after a
        /// successful parse.
        /// </summary>
        Color DefaultEntryTextColor;
        /// <summary>
        /// Holds the unrounded BTC amount that all fiat entries are computed from. It is set from
        /// the parsed BTC text only while BTC is being edited, and from the converted fiat amount
        /// otherwise, so re-parsing the formatted BTC text never replaces it with a rounded value.
        /// </summary>
        double BtcValue = 0;

        public CalculatorPageViewModel() : base()
        {
            DefaultEntryTextColor = BtcEntryTextColor;
        }

        public bool DataAvailable
        {
            // Reports only whether ExchangeModel.SimpleAPIResponse is set; nothing in this class
            // checks it before converting.
            get { return ExchangeModel.SimpleAPIResponse != null; }
        }

        string _btcEntryString = "";
        /// <summary>
        /// Unlike the fiat setters, this one always runs the BTC-to-fiat pass, whichever entry is
        /// being edited, because it also serves as the second half of a fiat edit.
        /// </summary>
        public string BtcEntryString
        {
            get { return _btcEntryString; }
            set
            { _btcEntryString = value;
                UpdateEntriesFromBTC();
                OnPropertyChanged("BtcEntryString"); }
        }

        string _vefEntryString = "";
        /// <summary>
        /// Converts only when VEF is the entry being edited. When the BTC pass writes this
        /// property, currentlyEditing names another currency, so the write just stores the text.
        /// The other four fiat setters follow the same pattern.
        /// </summary>
        public string VefEntryString
        {
            get { return _vefEntryString; }
            set
            { _vefEntryString = value;
                if (currentlyEditing == CurrencyType.VEF)
                    UpdateBTCFromCurrency(CurrencyType.VEF, value);
                OnPropertyChanged("VefEntryString"); }
        }

        string _vesEntryString = "";
        public string VesEntryString
        {
            get { return _vesEntryString; }
            set
            { _vesEntryString = value;
                if (currentlyEditing == CurrencyType.VES)
                    UpdateBTCFromCurrency(CurrencyType.VES, value);
                OnPropertyChanged("VesEntryString"); }
        }

        string _eurEntryString = "";
        public string EurEntryString
        {
            get { return _eurEntryString; }
            set
            { _eurEntryString = value;
                if (currentlyEditing == CurrencyType.EUR)
                    UpdateBTCFromCurrency(CurrencyType.EUR, value);
                OnPropertyChanged("EurEntryString"); }
        }

        string _usdEntryString = "";
        public string UsdEntryString
        {
            get { return _usdEntryString; }
            set
            { _usdEntryString = value;
                if (currentlyEditing == CurrencyType.USD)
                    UpdateBTCFromCurrency(CurrencyType.USD, value);
                OnPropertyChanged("UsdEntryString"); }
        }

        string _arsEntryString = "";
        public string ArsEntryString
        {
            get { return _arsEntryString; }
            set
            { _arsEntryString = value;
                if (currentlyEditing == CurrencyType.ARS)
                    UpdateBTCFromCurrency(CurrencyType.ARS, value);
                OnPropertyChanged("ArsEntryString"); }
        }

        Color _btcEntryTextColor;
        public Color BtcEntryTextColor
        {
            get { return _btcEntryTextColor; }
            set
            { _btcEntryTextColor = value;
                OnPropertyChanged("BtcEntryTextColor"); }
        }
        

        Color _eurEntryTextColor;
        public Color EurEntryTextColor
        {
            get { return _eurEntryTextColor; }
            set
            { _eurEntryTextColor = value;
                OnPropertyChanged("EurEntryTextColor"); }
        }

        Color _usdEntryTextColor;
        public Color UsdEntryTextColor
        {
            get { return _usdEntryTextColor; }
            set
            { _usdEntryTextColor = value;
                OnPropertyChanged("UsdEntryTextColor"); }
        }

        Color _vefEntryTextColor;
        public Color VefEntryTextColor
        {
            get { return _vefEntryTextColor; }
            set
            { _vefEntryTextColor = value;
                OnPropertyChanged("VefEntryTextColor"); }
        }
        
        Color _vesEntryTextColor;
        public Color VesEntryTextColor
        {
            get { return _vesEntryTextColor; }
            set
            { _vesEntryTextColor = value;
                OnPropertyChanged("VesEntryTextColor"); }
        }

        Color _arsEntryTextColor;
        public Color ArsEntryTextColor
        {
            get { return _arsEntryTextColor; }
            set
            { _arsEntryTextColor = value;
                OnPropertyChanged("ArsEntryTextColor"); }
        }




        /// <summary>
        /// Parses the BTC text and, on success, rewrites each fiat entry except the one being
        /// edited from BtcValue, formatted with CurrencyUtils.FiatDecimals. If the parse fails,
        /// including on an empty string, no entry is rewritten and only the colours change.
        /// </summary>
        private void UpdateEntriesFromBTC()
        {
            double btcValue;
            bool correct = double.TryParse(BtcEntryString, out btcValue);
            if (correct)
            {
                if (currentlyEditing == CurrencyType.BTC)
                    BtcValue = btcValue; //only affect btcValue internal var if btc is edited

                // Skipping the edited currency keeps the user's own text from being replaced by a
                // reformatted figure while they type.
                if (currentlyEditing != CurrencyType.VEF)
                    VefEntryString = CurrencyUtils.FiatPretty(CurrencyUtils.CurrencyFromBTC(BtcValue, CurrencyType.VEF), false, CurrencyUtils.FiatDecimals);
                if (currentlyEditing != CurrencyType.VES)
                    VesEntryString = CurrencyUtils.FiatPretty(CurrencyUtils.CurrencyFromBTC(BtcValue, CurrencyType.VES), false, CurrencyUtils.FiatDecimals);
                if (currentlyEditing != CurrencyType.EUR)
                    EurEntryString = CurrencyUtils.FiatPretty(CurrencyUtils.CurrencyFromBTC(BtcValue, CurrencyType.EUR), false, CurrencyUtils.FiatDecimals);
                if (currentlyEditing != CurrencyType.USD)
                    UsdEntryString = CurrencyUtils.FiatPretty(CurrencyUtils.CurrencyFromBTC(BtcValue, CurrencyType.USD), false, CurrencyUtils.FiatDecimals);
                if (currentlyEditing != CurrencyType.ARS)
                    ArsEntryString = CurrencyUtils.FiatPretty(CurrencyUtils.CurrencyFromBTC(BtcValue, CurrencyType.ARS), false, CurrencyUtils.FiatDecimals);
            }
            UpdateEntryTextColors(correct);
        }

        /// <summary>
        /// Example: with USD being edited and the text "10", valueDbl is 10 and BtcValue becomes
        /// BTCFromCurrency(10, USD). Writing BtcEntryString then triggers UpdateEntriesFromBTC,
        /// which refreshes VEF, VES, EUR and ARS and resets all colours. If the parse fails,
        /// BtcValue and the other entries keep their earlier values.
        /// </summary>
        private void UpdateBTCFromCurrency(CurrencyType currency, string value)
        {
            double valueDbl, btcValue;
            bool correct = double.TryParse(value, out valueDbl);
            if (correct)
            {
                btcValue = CurrencyUtils.BTCFromCurrency(valueDbl, currency);
                BtcValue = btcValue;
                BtcEntryString = CurrencyUtils.BTCPretty(btcValue, false);
            }
            else
            {
                // On success the colours are reset through the BtcEntryString setter, so they are
                // set here only on failure.
                UpdateEntryTextColors(correct);
            }
        }

        /// <summary>
        /// With correct false, the edited entry turns red and all others turn gray. With true,
        /// every entry goes back to DefaultEntryTextColor.
        /// </summary>
        private void UpdateEntryTextColors(bool correct)
        {
            if (correct)
            {
                BtcEntryTextColor = DefaultEntryTextColor;
                EurEntryTextColor = DefaultEntryTextColor;
                UsdEntryTextColor = DefaultEntryTextColor;
                VefEntryTextColor = DefaultEntryTextColor;
                VesEntryTextColor = DefaultEntryTextColor;
                ArsEntryTextColor = DefaultEntryTextColor;
            }
            else
            {
                BtcEntryTextColor = currentlyEditing == CurrencyType.BTC ? ErrorEntryTextColor : InvalidEntryTextColor;
                EurEntryTextColor = currentlyEditing == CurrencyType.EUR ? ErrorEntryTextColor : InvalidEntryTextColor;
                UsdEntryTextColor = currentlyEditing == CurrencyType.USD ? ErrorEntryTextColor : InvalidEntryTextColor;
                VefEntryTextColor = currentlyEditing == CurrencyType.VEF ? ErrorEntryTextColor : InvalidEntryTextColor;
                VesEntryTextColor = currentlyEditing == CurrencyType.VES ? ErrorEntryTextColor : InvalidEntryTextColor;
                ArsEntryTextColor = currentlyEditing == CurrencyType.ARS ? ErrorEntryTextColor : InvalidEntryTextColor;
            }
      }
    }
}
