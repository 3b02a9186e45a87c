using System.ComponentModel.Composition;
using System.Windows;

namespace LuminarCatalogHelper
{
    /// <summary>
    /// Hauptfenster: oben das Menü (MenueRegion), darunter die Tabs (MainRegion).
    /// </summary>
    [Export("Shell", typeof(Shell))]
    public partial class Shell : Window
    {
        public Shell()
        {
            InitializeComponent();
        }
    }
}
