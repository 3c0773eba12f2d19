/*
 * Builds a master-detail shell with a menu page as the master and Index in a NavigationPage as the
 * detail. Picking a menu entry swaps the detail for a newly created instance of that entry's
 * Target page type.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TelveNia
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NavigationMain : MasterDetailPage
    {
        private NavigationMainMaster mainMaster;
        public NavigationMain()
        {
            NavigationPage.SetHasNavigationBar(this, false);

            mainMaster = new NavigationMainMaster();
            this.Master = mainMaster;
            this.Detail = new NavigationPage(new Index());

            mainMaster.ListView.ItemSelected += OnItemSelected;
        }

        private void OnItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            var item = e.SelectedItem as NavigationMasterItem;
            if (item != null)
            {
                Detail = new NavigationPage((Page)Activator.CreateInstance(item.Target));
                // ItemSelected fires only when the selection changes, so clearing it lets the same
                // entry be picked again. The resulting null selection is skipped by the null
                // check.
                mainMaster.ListView.SelectedItem = null;
                IsPresented = false;
            }
        }
    }
}
