using Microsoft.Practices.Prism.PubSubEvents;
using System.Windows.Controls;
using System.Windows.Media;

namespace Navigation
{
    /// <summary>
    /// Basis von rkPage: eine Page, deren Inhalt sich zoomen lässt.
    /// </summary>
    public class ZoomableWindow : Page
    {
        public IEventAggregator EventAggregator => Navigation.EventAggregator;

        public double ZoomFactor { get; private set; } = 1.0;

        public void SetZoom(double zoom)
        {
            ZoomFactor = zoom;
            LayoutTransform = new ScaleTransform(zoom, zoom);
        }
    }
}
