using Modul.ViewModel;
using Navigation;
using System.ComponentModel.Composition;

namespace Modul.View
{
    [Export("Modul.View.MainView", typeof(rkPage))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public partial class MainView : rkPage
    {
        [ImportingConstructor]
        public MainView()
        {
            InitializeComponent();
        }

        [Import]
        public MainViewModel ViewModel
        {
            set
            {
                IsStartupTab = true;
                DataContext = value;  //define the data coontext for this view
                TabName = "Main"; //if u do not specify a name in ctor, this Tabname is used!!
            }
        }
    }
}
