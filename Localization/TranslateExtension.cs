/*
 * Supplies XAML markup with the resource string named by Text, looked up in this assembly's
 * embedded resources for the current culture.
 */
using System;
using System.Globalization;
using System.Reflection;
using System.Resources;

using Xamarin.Forms.Xaml;
using Localization.Resources;
using Xamarin.Forms;

namespace Localization
{
	// You exclude the 'Extension' suffix when using in Xaml markup
	[ContentProperty ("Text")]
	public class TranslateExtension : IMarkupExtension
	{
		const string ResourceId = "Localization.Resources.AppResources";

		public string Text { get; set; }

		public object ProvideValue (IServiceProvider serviceProvider)
		{
			// A null key would make GetString throw, so null is returned instead.
			if (Text == null)
				return null; 
			// A new ResourceManager is built on each call, and a key with no entry yields null.
			return new ResourceManager(ResourceId, typeof(TranslateExtension).GetTypeInfo().Assembly).GetString(Text, CultureInfo.CurrentCulture);
		}
	}
}
