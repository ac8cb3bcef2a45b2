/*
 * Plain menu-entry record: an Id, a Title and a target Type.
 */
using System;
using Xamarin.Forms;

using QuaviNix.Views;

namespace QuaviNix.ViewModels
{
	public class MainPageMDPMenuItem
	{
		public int Id { get; set; }
		public string Title { get; set; }
		public Type TargetType { get; set; }
	}
}
