using System.Windows.Controls;

namespace Navigation.View
{
    /// <summary>
    /// Kopf eines ClosableTab: Titel und Schließen-Knopf.
    /// </summary>
    public partial class CloseableHeader : UserControl
    {
        public CloseableHeader()
        {
            InitializeComponent();
        }
    }
}
