using System.ComponentModel;

namespace QuaviNix.ViewModels
{
	/// <summary>
	/// Change notification for view models and for saved data that views bind to.
	/// </summary>
	public abstract class ObservableProperty : INotifyPropertyChanged
	{
		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// A null name tells bindings that every property may have changed.
		/// </summary>
		protected void OnPropertyChanged(string propertyName)
		{
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
		}
	}
}
