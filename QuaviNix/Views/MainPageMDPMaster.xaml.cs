/*
 * Menu side of the master-detail page: it sets its view model as binding context and exposes the
 * list view so the owning page can handle selections.
 */
using QuaviNix.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace QuaviNix.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MainPageMDPMaster : ContentPage
    {
        public ListView ListView;

        public MainPageMDPMaster()
        {
            InitializeComponent();

            BindingContext = new MainPageMDPMasterViewModel();
            ListView = MenuItemsListView;
        }
    }
}
