using Microsoft.Practices.Prism.PubSubEvents;

namespace Navigation.Events
{
    /// <summary>Setzt den Zoom aller Pages.</summary>
    public class SetZoomEvent : PubSubEvent<double> { }

    /// <summary>Antwort einer Page auf GetZoomEvent mit ihrem Zoom.</summary>
    public class SendZoomEvent : PubSubEvent<double> { }

    /// <summary>Fragt den Zoom aller Pages ab.</summary>
    public class GetZoomEvent : PubSubEvent<object> { }

    /// <summary>Schließt alle Tabs, außer denen, deren Datacontext dem Text entspricht.</summary>
    public class ViewEventCloseAll : PubSubEvent<object> { }

    /// <summary>Die Tabs übernehmen den NewTitle ihres ViewModels.</summary>
    public class ViewEventChangeTitle : PubSubEvent<object> { }
}
