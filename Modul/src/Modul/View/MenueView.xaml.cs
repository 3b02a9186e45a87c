/*
 * Exports this page for MEF as a new instance per import; when MEF supplies the menu view model,
 * the setter binds it as DataContext and marks the page as a startup tab.
 */
using Navigation;
using System.ComponentModel.Composition;
using ViewModel;

namespace Modul.View
{
    [Export("Modul.View.MenueView", typeof(rkPage))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public partial class MenueView : rkPage
    {
        [ImportingConstructor]
        public MenueView()
        {
            InitializeComponent();
        }

        [Import]
        public MenueViewModel ViewModel
        {
            set
            {
                DataContext = value;
                IsStartupTab = true;
            }
        }
    }
}
