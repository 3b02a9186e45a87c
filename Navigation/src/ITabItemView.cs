using System.Windows;

namespace Navigation
{
    /// <summary>
    /// Eine View, die als Tab angezeigt wird.
    /// </summary>
    public interface ITabItemView
    {
        string TabName { get; set; }
        object Datacontext { get; set; }
        bool IsStartupTab { get; set; }
        Visibility CloseButton { get; set; }
        int TabItemIndex { get; set; }
    }

    /// <summary>
    /// Kennzeichnet eine Page der Navigation.
    /// </summary>
    public interface IdxPage
    {
    }
}
