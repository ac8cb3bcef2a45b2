/*
 * Abstract base view model that adds, on top of ObservableProperty, a name-keyed Commands
 * dictionary created empty when constructed.
 */
using System.Collections.Generic;
using System.Windows.Input;
using QuaviNix.Helpers;
using Newtonsoft.Json;


namespace QuaviNix.ViewModels
{
	public abstract class ViewModelBase : ObservableProperty
	{
		public Dictionary<string, ICommand> Commands
		{
			get; protected set;
		}

		public ViewModelBase() : base()
		{
			Commands = new Dictionary<string, ICommand>();
		}

	}
}
