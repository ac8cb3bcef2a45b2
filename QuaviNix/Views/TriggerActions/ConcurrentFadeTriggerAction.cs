/*
 * Fades an element in or out over 250 ms, making it visible before a fade-in and hiding it after a
 * fade-out.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace QuaviNix.Views.TriggerActions
{
    public class ConcurrentFadeTriggerAction : TriggerAction<VisualElement>
    {
        private static bool FadeInGlobal;

        public ConcurrentFadeTriggerAction()
        {
        }

        public bool FadeIn { get; set; }

        protected async override void Invoke(VisualElement view)
        {
            FadeInGlobal = FadeIn;

            if (FadeIn)
                view.IsVisible = true;

            await view.FadeTo(FadeIn ? 1 : 0, 250, Easing.CubicIn);

            // Hides only if no instance started a fade-in during the animation, since the static
            // flag keeps the latest direction.
            if (!FadeIn)
                view.IsVisible = FadeInGlobal; 
        }
    }
}
