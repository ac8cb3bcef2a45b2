/*
 * Fades an element from fully transparent to opaque over 1250 ms each time the trigger fires.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace QuaviNix.Views.TriggerActions
{
	internal class FadeTriggerAction : TriggerAction<VisualElement>
    {
		protected async override void Invoke(VisualElement view)
		{
			view.Opacity = 0;

			await view.FadeTo(1, 1250, Easing.CubicIn);
		}
	}
}
