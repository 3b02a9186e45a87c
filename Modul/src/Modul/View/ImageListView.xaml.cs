using Modul.ViewModel;
using Navigation;
using System.ComponentModel.Composition;

namespace Modul.View
{
    [Export("Modul.View.ImageListView", typeof(rkPage))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public partial class ImageListView : rkPage
    {
        [ImportingConstructor]
        public ImageListView()
        {
            InitializeComponent();
        }

        [Import]
        public ImageListViewModel ViewModel
        {
            set
            {
                CloseButton = System.Windows.Visibility.Visible;
                IsStartupTab = false; //this must be false otherwise all tabs that get imported will open up on program start
                DataContext = value;  //define the data coontext for this view
                TabName = "Image List"; //if u do not specify a name in ctor, this Tabname is used!!
            }
        }
    }
}
