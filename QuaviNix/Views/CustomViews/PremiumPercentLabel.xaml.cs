/*
 * A label that shows a bindable double as a signed percentage and hides itself when the value is
 * zero. Each change to PremiumPercent runs OnPropertyChanged, which reads the value back from the
 * label, sets visibility, then rewrites the text.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace QuaviNix.Views.CustomViews
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PremiumPercentLabel : Label
    {
        public static readonly BindableProperty PremiumPercentProperty =
            BindableProperty.Create(propertyName: "PremiumPercent",
                returnType: typeof(double),
                declaringType: typeof(PremiumPercentLabel),
                defaultValue: 0.0,
                defaultBindingMode: BindingMode.TwoWay,
                propertyChanged: OnPropertyChanged);

        public double PremiumPercent
        {
            get { return (double)GetValue(PremiumPercentProperty); }
            set { SetValue(PremiumPercentProperty, value); }
        }

        public PremiumPercentLabel() => InitializeComponent();
        protected static void OnPropertyChanged(BindableObject b, object oldValue, object newValue)
        {
            PremiumPercentLabel label = (PremiumPercentLabel)b;

            // Only an exact zero hides the label; any positive or negative value shows it.
            if (label.PremiumPercent == 0)
            {
                label.IsVisible = false;
            }
            else
            {
                label.IsVisible = true;
            }

            // Zero takes this branch too, so its text becomes "+ 0%" while hidden.
            if (label.PremiumPercent >= 0)
            {
                label.Text = "+ " + label.PremiumPercent + "%";
            }
            else
            {
                // Math.Abs drops the minus sign so it isn't printed twice: -2.5 gives "- 2.5%".
                label.Text = "- " + Math.Abs(label.PremiumPercent) + "%";
            }
        }
    }
}
