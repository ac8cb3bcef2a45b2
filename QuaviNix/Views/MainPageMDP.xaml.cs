/*
 * Switches the detail area to the page for a chosen menu item, caching one NavigationPage per
 * title so each page is built once. The constructor wires up the master list and seeds the cache
 * with the starting detail page.
 */
using QuaviNix.ViewModels;
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace QuaviNix.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MainPageMDP : MasterDetailPage
    {
        private List<NavigationPage> NavPages = new List<NavigationPage>();

        public MainPageMDP()
        {
            InitializeComponent();

            MasterPage.ListView.ItemSelected += ListView_ItemSelected;

            NavPages.Add(Detail as NavigationPage);
        }

        private void ListView_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            var item = e.SelectedItem as MainPageMDPMenuItem;
            if (item == null)
                return;
            // Pages are matched by the title of their root page, so two menu items with the same
            // title share one page.
            var np = NavPages.Find(delegate (NavigationPage tobj) { return tobj.RootPage.Title.Equals(item.Title);  });

            if (np == null)
            {
                // TargetType must be a Page type with a parameterless constructor, or this
                // creation or the cast throws.
                var page = (Page)Activator.CreateInstance(item.TargetType);
                page.Title = item.Title;
                np = new NavigationPage(page);
                NavPages.Add(np);
            }

            Detail = np;
            IsPresented = false;

            // Clearing the selection lets the same item raise ItemSelected again when it is next
            // tapped.
            MasterPage.ListView.SelectedItem = null;
        }
    }
}
