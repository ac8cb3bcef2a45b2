using System;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using QuaviNix.Helpers;
using QuaviNix.Model;
using Localization.Resources;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace QuaviNix.Views.CustomViews
{
	[XamlCompilation(XamlCompilationOptions.Compile)]

	/// <summary>
	/// This CustomView encapsulates the UI and logic of Amount Data Input typicaly needed to
	/// perform a transaction.
	/// </summary>
	public partial class AmountInput : ContentView
	{
		public AmountInput()
		{
			InitializeComponent();

			// Initialize the Picker and UI config data
			MyCurrencyPicker.ItemsSource = CurrencyUtils.AvailableCurrencies;
			// Define the SelectedIndex according to the selected currency type in the persistent data
			MyCurrencyPicker.SelectedIndex =
				CurrencyUtils.AvailableCurrencies.FindIndex(v => v.Equals(PersistentDataManager.Instance.PersistentData.ChargeCurrency.ToString()));

			// Initialize the Premium Entry UI element
			PremiumPercent = PersistentDataManager.Instance.PersistentData.PremiumPercent;
			// Setting the entry text fires PremiumEntry_TextChanged, which parses it back and
			// re-evaluates.
			PremiumEntry.Text = PremiumPercent.ToString();

			// This runs once here so the labels and the bindable amount properties reflect the
			// stored currency and premium before any user input.
			EvaluateUserData();
		}

		// Bindable property with the info the user will see while setting up the transaction
		private static readonly BindableProperty InfoLabelTextProperty =
			BindableProperty.Create("InfoLabelText", typeof(string), typeof(AmountInput), default(string));

		// String that represents InfoLabelTextProperty boxing
		public string InfoLabelText
		{
			get
			{
				return (string)GetValue(InfoLabelTextProperty);
			}
			private set
			{
				SetValue(InfoLabelTextProperty, value);
			}
		}

		// Bindable property that defines if the related amount properties are ok to get used
		public static readonly BindableProperty AmountAvailableProperty =
			BindableProperty.Create("AmountAvailable", typeof(bool), typeof(AmountInput), default(bool),
			BindingMode.OneWay);

		// Boolean that represents AmountAvailableProperty boxing
		public bool AmountAvailable
		{
			get
			{
				return (bool)GetValue(AmountAvailableProperty);
			}
			private set
			{
				SetValue(AmountAvailableProperty, value);
			}
		}

		// Bindable property with the predicted Bitcoin amount of the transation
		public static readonly BindableProperty BitcoinAmountProperty =
			BindableProperty.Create("BitcoinAmount", typeof(double), typeof(AmountInput), default(double),
			BindingMode.OneWay);

		// Double numeric that represents BitcoinAmountProperty boxing
		public double BitcoinAmount
		{
			get
			{
				return (double)GetValue(BitcoinAmountProperty);
			}
			private set
			{
				SetValue(BitcoinAmountProperty, value);
			}
		}

		// Bindable property with the predicted Fiat amount of the transation
		public static readonly BindableProperty FiatAmountProperty =
			BindableProperty.Create("FiatAmount", typeof(double), typeof(AmountInput), default(double),
			BindingMode.OneWay);

		// Double numeric that represents FiatAmountProperty boxing
		public double FiatAmount
		{
			get
			{
				return (double)GetValue(FiatAmountProperty);
			}
			private set
			{
				SetValue(FiatAmountProperty, value);
			}
		}

		// Bindable property with the preferred exchange premium of the transation
		public static readonly BindableProperty PremiumPercentProperty =
			BindableProperty.Create("PremiumPercent", typeof(double), typeof(AmountInput), default(double), BindingMode.OneWay) ;

		// Double numeric that represents PremiumPercentProperty boxing
		public double PremiumPercent
		{
			get
			{
				return (double)GetValue(PremiumPercentProperty);
			}
			set
			{
				SetValue(PremiumPercentProperty, value);
			}
		}

		// Bindable property with the currency selected on the picker
		public static readonly BindableProperty SelectedCurrencyProperty =
			BindableProperty.Create("SelectedCurrency", typeof(object), typeof(CurrencyPicker), default(object), BindingMode.OneWay);

		// Object that represents SelectedCurrencyProperty boxing
		public object SelectedCurrency
		{
			get
			{
				return GetValue(SelectedCurrencyProperty);
			}
			private set
			{
				SetValue(SelectedCurrencyProperty, value);
			}
		}

		// This method allows the user to select another currency an causes a re-evalutation of the related properties.
		void CurrencyPicker_SelectedIndexChanged(object sender, EventArgs e)
		{
			// Backup the currency selected on peristent memory
			PersistentDataManager.Instance.PersistentData.ChargeCurrency = (CurrencyType)Enum.Parse(typeof(CurrencyType), (string)MyCurrencyPicker.SelectedItem);

			EvaluateUserData();
		}

		// This method is called whenever the main amount entry changes, causes a re-evalutation of the related properties.
		void MyAmountEntry_TextChanged(object sender, TextChangedEventArgs e)
		{
			EvaluateUserData();
		}

		// This method is called whenever the entry for surcharges changes on the screen, causes a re-evalutation of the Premium Property.
		void PremiumEntry_TextChanged(object sender, TextChangedEventArgs e)
		{
			// An empty buffer counts as zero, otherwise it has to be parsed into a double
			double preParse = 0;
			// Parsing uses the current culture, so "1.5" and "1,5" can both parse under either
			// culture. An empty or whitespace buffer counts as a zero premium, and preParse stays
			// 0.
			if (!String.IsNullOrWhiteSpace(PremiumEntry.Text) && 
					Double.TryParse(PremiumEntry.Text, out preParse) || String.IsNullOrWhiteSpace(PremiumEntry.Text))
			{
				// Identify the separator input for decimas in UI
				var sep = Convert.ToChar(CultureInfo.CurrentUICulture.NumberFormat.NumberDecimalSeparator);

				// Check if the the buffer contains a char disallowed
				if (PremiumEntry.Text.Contains('.') && ',' == sep || PremiumEntry.Text.Contains(',') && '.' == sep)
				{
					// Text holding the separator the current culture does not use is flagged in
					// red and counted as zero. It is not written to persistent data, so the last
					// valid premium stays stored.
					PremiumPercent = 0;
					PremiumEntry.TextColor = Color.DarkRed;
				}
				else
				{
					PremiumPercent = preParse;
					// Only a premium accepted here is persisted. Rejected input never overwrites
					// the remembered value.
					PersistentDataManager.Instance.PersistentData.PremiumPercent = preParse;
					PremiumEntry.TextColor = Color.Black;
				}
			}
			else
			{
				// This means that parse didn't have success and might be due to 
				// letters or a double separator insert on the buffer
				PremiumPercent = 0;
				PremiumEntry.TextColor = Color.DarkRed;
			}

			EvaluateUserData();
		}

		// This method displays the UI converstion dashboard
		async void ConfigButton_ClickedAsync(object sender, EventArgs e)
		{
			// The config button stays disabled while the panel is open. The done handler
			// re-enables it.
			ConfigButton.IsEnabled = false;

			// Initial config dashboard horizontal translation
			await ConfigGrid.TranslateTo(-this.Width, 0, 0);
			ConfigGrid.IsVisible = true;

			// Begin animation
			await ConfigGrid.TranslateTo(0, 0, 500, Easing.CubicOut);
			// Scrolling to the far end brings the premium entry into view on narrow screens.
			await ConfigScroll.ScrollToAsync(ConfigScroll.Width, 0, true);
		}

		// This method completes the UI conversion dashboard animation and resets related visual properties
		async void ConfigDoneButton_ClickedAsync(object sender, EventArgs e)
		{
			// Begin animation
			await ConfigGrid.TranslateTo(-this.Width, 0, 500, Easing.CubicIn);
			// The panel is hidden only after the slide-out animation has finished.
			ConfigGrid.IsVisible = false;
			ConfigButton.IsEnabled = true;
		}

		// This method updates the UI dashboard label and properties related to data input format
		private void EvaluateUserData()
		{
			// Update buble dashboard with detailed info
			var optionalSurcharge = PremiumPercent >= 0 ? " + " : " - ";
			// This runs on every evaluation, so the picker must already have a valid
			// SelectedIndex. The constructor sets it before the first call.
			ConfigLabel.Text = MyCurrencyPicker.ItemsSource[MyCurrencyPicker.SelectedIndex].ToString() + optionalSurcharge +
						Math.Abs(PremiumPercent) + "%";


			// Check if currency rates are available
			if (ExchangeModel.SimpleAPIResponse == null)
			{
				// Without rates every amount property is reset, and the input is not checked at
				// all.
				InfoLabelText = AppResources.Charge_ExchangeRatesUnavailable;
				BitcoinAmount = 0;
				FiatAmount = 0;
				AmountAvailable = false;
				return;
			}
			// Evalute the amount format and if it is numeric
			double preParse = 0;
			// An empty amount counts as valid zero, so it reaches the "payer says quantity"
			// message rather than the wrong-amount one.
			bool decim = !String.IsNullOrWhiteSpace(MyAmountEntry.Text) && 
				Double.TryParse(MyAmountEntry.Text, out preParse) || String.IsNullOrWhiteSpace(MyAmountEntry.Text);
			// Negative amounts are rejected together with unparseable text.
			if (!decim || decim && preParse < 0)
			{
				BitcoinAmount = 0;
				FiatAmount = 0;
				AmountAvailable = false;
				InfoLabelText = AppResources.Charge_WrongAmmount;
				return;
			}
			else if (preParse == 0)
			{
				BitcoinAmount = 0;
				FiatAmount = 0;
				AmountAvailable = false;
				InfoLabelText = AppResources.Charge_PayerSaysQuantity;
				return;
			}

			// SelectedCurrency is set only on the success path. After a failed evaluation it keeps
			// the previously chosen currency.
			SelectedCurrency = (CurrencyType)Enum.Parse(typeof(CurrencyType), (string)MyCurrencyPicker.SelectedItem);
			// FiatAmount holds the typed amount without the premium, while BitcoinAmount includes
			// it.
			FiatAmount = preParse;
			// The premium scales the fiat amount before conversion. With 100 as the amount and a
			// premium of 5, 105 is converted to BTC. A negative premium lowers it, so -5 gives 95.
			BitcoinAmount = CurrencyUtils.BTCFromCurrency(preParse+preParse*PremiumPercent/100, (CurrencyType)SelectedCurrency);

			AmountAvailable = true;
			InfoLabelText = CurrencyUtils.BTCPretty(BitcoinAmount, false) + " BTC";
		}
	}
}
