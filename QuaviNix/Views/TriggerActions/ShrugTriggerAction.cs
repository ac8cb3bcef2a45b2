/*
 * After an optional wait, shrinks an element to 80% scale and then bounces it back to full size.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace QuaviNix.Views.TriggerActions
{
	internal class ShrugTriggerAction : TriggerAction<VisualElement>
    {
		/// <summary>
		/// Milliseconds to wait before shrinking; zero starts at once.
		/// </summary>
		public int Delay { get; set; }
		protected async override void Invoke(VisualElement view)
		{
			await Task.Delay(Delay);
			await view.ScaleTo(.8, 150, Easing.SinOut);
			await view.ScaleTo(1, 600, Easing.BounceOut);
		}
	}
}
