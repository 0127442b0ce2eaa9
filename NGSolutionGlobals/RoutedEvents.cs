using System.Windows;

namespace NGSolutionGlobals
{
    /// <summary>
    /// Raised by a parameter editor when the user changes its value.
    /// </summary>
    public static class MasterDynamicEvents
    {
        public static readonly RoutedEvent PrimaryRoutedEvent = EventManager.RegisterRoutedEvent(
            "Primary", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(MasterDynamicEvents));
    }

    public class NGDynamicRoutedEventArgs : RoutedEventArgs
    {
        public NGDynamicRoutedEventArgs(string paramID, object newValue)
            : base(MasterDynamicEvents.PrimaryRoutedEvent)
        {
            ParamID = paramID;
            NewValue = newValue;
        }

        public string ParamID { get; private set; }
        public object NewValue { get; private set; }
    }

    /// <summary>
    /// Raised by the data view's menu for the window that holds the data view.
    /// </summary>
    public static class NGGlobalActionsRoutedEvents
    {
        public static readonly RoutedEvent NGActionRoutedEvent = EventManager.RegisterRoutedEvent(
            "NGAction", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(NGGlobalActionsRoutedEvents));
    }

    public class NGGlobalActionsRoutedEventArgs : RoutedEventArgs
    {
        public GlobalEnumerations.GlobalActions ConfigMenuAction { get; set; }
    }
}
