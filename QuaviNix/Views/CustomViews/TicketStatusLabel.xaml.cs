/*
 * Turns a ticket's status into localized, colored label text. A change to Status runs
 * OnStatusPropertyChanged, which ignores the new Status value and reads the status from the Ticket
 * property instead, so Ticket must be assigned before Status changes for the label to show it. The
 * handler writes LabelText and the inherited TextColor, and leaves LabelColor untouched.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using QuaviNix.Model;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.AndroidSpecific;
using QuaviNix.Helpers;
using Localization.Resources;

namespace QuaviNix.Views.CustomViews
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TicketStatusLabel : Label
    {
        public static readonly BindableProperty LabelTextProperty =
        BindableProperty.Create(nameof(LabelText), typeof(string), typeof(CurrencyLabel), "", BindingMode.TwoWay);

        public static readonly BindableProperty LabelColorProperty =
        BindableProperty.Create(nameof(LabelColor), typeof(Color), typeof(CurrencyLabel), Color.Black, BindingMode.TwoWay);

        /// <summary>
        /// Changing Ticket alone does not refresh the label; only a Status change runs the update.
        /// </summary>
        public static readonly BindableProperty TicketProperty =
        BindableProperty.Create(nameof(Ticket), typeof(AbstractTicket), typeof(CurrencyLabel), null, BindingMode.TwoWay);

        public static readonly BindableProperty StatusProperty =
        BindableProperty.Create(nameof(Status), typeof(string), typeof(CurrencyLabel), null, BindingMode.TwoWay, propertyChanged: OnStatusPropertyChanged);

        public string LabelText
        {
            get { return (string)GetValue(LabelTextProperty); }
            set { SetValue(LabelTextProperty, value); }
        }

        public Color LabelColor
        {
            get { return (Color)GetValue(LabelColorProperty); }
            set
            {
                SetValue(LabelColorProperty, value);
            }
        }

        public AbstractTicket Ticket
        {
            get { return (AbstractTicket)GetValue(TicketProperty); }
            set
            {
                SetValue(TicketProperty, value);
            }
        }

        public string Status
        {
            get { return (string)GetValue(StatusProperty); }
            set
            {
                SetValue(StatusProperty, value);
            }
        }

        public TicketStatusLabel()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Only OpenNodeLNTicket instances are mapped: a null ticket or any other ticket type
        /// leaves the text empty and the color black. Known statuses get a resource string and a
        /// color, e.g. "paid" gives TicketStatus_ON_paid in olive drab, while an unknown status
        /// such as "expired" is shown as is, in black.
        /// </summary>
        protected static void OnStatusPropertyChanged(BindableObject b, object oldValue, object newValue)
        {
            var updatedLabel = (TicketStatusLabel)b;

            string labelString = "";
            Color labelColor = Color.Black;

            if (updatedLabel.Ticket != null && updatedLabel.Ticket is OpenNodeLNTicket)
            {
                var onTicket = updatedLabel.Ticket as OpenNodeLNTicket;

                switch (onTicket.Status)
                {
                    case "unpaid":
                        labelString = AppResources.TicketStatus_ON_unpaid;
                        labelColor = Color.Crimson;
                        break;
                    case "processing":
                        labelString = AppResources.TicketStatus_ON_processing;
                        labelColor = Color.DarkBlue;
                        break;
                    case "paid":
                        labelString = AppResources.TicketStatus_ON_paid;
                        labelColor = Color.OliveDrab;
                        break;
                    default:
                        labelString = onTicket.Status;
                        break;
                }
            }
            // Both values are assigned on every call, so moving to an unmapped ticket clears any
            // earlier text and color.
            updatedLabel.LabelText = labelString;
            updatedLabel.TextColor = labelColor;
        }
    }
}
