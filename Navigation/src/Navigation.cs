/*
 * Opens, focuses and closes pages in named Prism regions that are shown as closable tabs in a WPF
 * TabControl. The static Navigation class checks each request against the region and the
 * ListedViews list, and records uris in OpenViews. It creates pages through the service locator
 * and adds them to a region. TabControlRegionAdapter reacts to the region's view collection by
 * adding or removing a ClosableTab that holds the page in a Frame, and it publishes the TabControl
 * back to Navigation.TabControls. ClosableTab handles its header's close button, middle click,
 * title refresh and the close-all event sent through the shared EventAggregator.
 */
using Microsoft.Practices.Prism.PubSubEvents;
using Microsoft.Practices.ServiceLocation;
using Microsoft.Practices.Unity;
using Navigation.Events;
using Navigation.Model;
using Navigation.Static;
using Navigation.View;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

using Microsoft.Practices.Prism.Regions;

namespace Navigation
{
    public static class Navigation
    {
        /// <summary>
        /// Must be assigned before any navigation call. A uri missing from this list makes every
        /// method raise ArgumentException; a null list raises NullReferenceException instead.
        /// </summary>
        private static List<string> listedviews;
        /// <summary>Navigate, CloseView und FocusView laufen in eigenen Threads nacheinander.</summary>
        private static readonly object threadLocker = new object();
        /// <summary>
        /// Holds each uri at most once, because every Add is guarded by Contains. Navigate and
        /// FocusView add entries; CloseView and CloseViewDirectly remove them.
        /// </summary>
        private static List<string> openviews;

        public static List<string> ListedViews { get => listedviews; set => listedviews = value; }
        /// <summary>
        /// The getter creates an empty list on first read, so callers never see null from it unless
        /// null was assigned.
        /// </summary>
        public static List<string> OpenViews { get { if (openviews == null) { openviews = new List<string>(); }; return openviews; } set { if (openviews == null) openviews = new List<string>(); openviews = value; } }

        /// <summary>
        /// Assigned by TabControlRegionAdapter whenever a view is added to or removed from an
        /// adapted region, so it stays null until the first page is added.
        /// </summary>
        public static TabControl TabControls { get; set; }
        private static IEventAggregator eventaggregator = null;
        public static IEventAggregator EventAggregator { get => eventaggregator; set => eventaggregator = value; }
        private static IServiceLocator serviceLocator = null;
        public static IServiceLocator ServiceLocator { get => serviceLocator; set => serviceLocator = value; }
        private static IRegionViewRegistry regionviewregistry = null;
        public static IRegionViewRegistry RegionViewRegistry { get => regionviewregistry; set => regionviewregistry = value; }
        private static IRegionManager regionmanager = null;
        public static IRegionManager RegionManager { get => regionmanager; set => regionmanager = value; }
        /// <summary>
        /// Starts with its own empty container and can be replaced through the setter.
        /// </summary>
        private static IUnityContainer container = new UnityContainer();
        public static IUnityContainer Container { get => container; set => container = value; }

        /// <summary>
        /// Closes one page instance, found by both uri and viewGuid, on a background thread and
        /// returns at once. Every error, including a null ListedViews or RegionManager, is shown in
        /// a message box and not returned to the caller. Startup tabs are never closed.
        /// </summary>
        public static void CloseView(string region, string uri, Guid viewGuid,bool automatic=false)
        {
            var thread = new Thread(() =>
            {
                // The lock covers the whole try block, so this call never runs at the same time as
                // Navigate, FocusView or another CloseView.
                lock (threadLocker)
                try
                {
                    if (!RegionManager.Regions.ContainsRegionWithName(region)) { throw new ArgumentException("Region \"" + region + "\" not found"); }

                    if (!ListedViews.Contains(uri)) { throw new ArgumentException("View \"" + uri + "\" wurde nicht gefunden."); }

                    // The uri is dropped from OpenViews even when no matching page is found or the
                    // page is a startup tab.
                    if (OpenViews.Contains(uri)) { OpenViews.Remove(uri); }

                    rkPage view = null;

                    foreach (var s in RegionManager.Regions[region].Views)
                    {
                        // ToString() of the page must equal the uri, and the Guid tells apart
                        // several instances opened with multiple set.
                        if (s is rkPage && s.ToString() == uri && ((rkPage)s).ViewGuid == viewGuid)
                        {
                            view = (rkPage)s;
                            break;
                        }
                    }

                    if (view != null && !view.IsStartupTab)
                    {
                        // Dispatcher.Invoke runs the delegate on the UI thread and blocks this
                        // worker until it is done. An exception inside it is rethrown here and
                        // reaches the message-box catch.
                        Application.Current.Dispatcher.Invoke(delegate 
                        {
                            ((ViewModelBase)view.DataContext).Dispose(); 
                            // Removing the view raises the region's Remove notification, and the
                            // adapter then removes the ClosableTab whose Frame holds this view.
                            try { RegionManager.Regions[region].Remove(view); }
                            catch (Exception) { throw; }
                            // With automatic set, the first tab whose Content string equals the
                            // uri is also closed through CloseThisTab(true). That path skips the
                            // view-model's CloseTab call and removes the tab only when CanClose is
                            // true.
                            if (automatic) { 
                                object tabObject = null;
                                if (TabControls != null) { foreach (var item in TabControls?.Items) { if (item != null && ((ClosableTab)item).Datacontext != null && ((ClosableTab)item).Content.ToString() == uri) { tabObject = item; break; } } }
                                if (tabObject != null) { ((ClosableTab)tabObject).CloseThisTab(automatic); } 
                            }
                        });
                    }
                }
                catch (Exception ex) { MessageBox.Show(ex.Message, "Fehler", MessageBoxButton.OK, MessageBoxImage.Error); }
            });

            thread.Start();
        }


        /// <summary>
        /// A synchronous version of CloseView that runs on the caller's thread and must be called
        /// on the UI thread, because it disposes the view-model and edits the tab items. Errors are
        /// not shown here; they are thrown back to the caller.
        /// </summary>
        public static void CloseViewDirectly(string region, string uri, Guid viewGuid)
        {
            // This check runs outside the try block, but the exception reaches the caller the same
            // way, since the catch only rethrows.
            if (!RegionManager.Regions.ContainsRegionWithName(region)) { throw new ArgumentException("Region \"" + region + "\" not found"); }
            try
            {
                if (!ListedViews.Contains(uri)) { throw new ArgumentException("View \"" + uri + "\" wurde nicht gefunden."); }

                if (OpenViews.Contains(uri)) { OpenViews.Remove(uri); }

                rkPage view = null;

                foreach (var s in RegionManager.Regions[region].Views)
                {
                    if (s is rkPage && s.ToString() == uri && ((rkPage)s).ViewGuid == viewGuid)
                    {
                        view = (rkPage)s;
                        break;
                    }
                }

                if (view != null && !view.IsStartupTab)
                {
                    ((ViewModelBase)view.DataContext).Dispose();
                    // The view is removed only when the region lists it as active. An
                    // AllActiveRegion from the adapter treats every view it holds as active.
                    if (RegionManager.Regions[region].ActiveViews.Contains(view)) { RegionManager.Regions[region].Remove(view); }

                    // Iterates over a copied list, so removing items does not change the
                    // collection being enumerated. Every tab whose view-model KeyObject.View
                    // equals the uri is removed, not only the tab of the page matched by Guid.
                    foreach (var item in TabControls.Items.Cast<object>().ToList())
                    {
                        if (item != null && ((ClosableTab)item).Datacontext != null && ((ViewModelBase)((ClosableTab)item).Datacontext).KeyObject != null && ((ViewModelBase)((ClosableTab)item).Datacontext).KeyObject.View == uri)
                        {
                            TabControls.Items.Remove(item);
                        }
                    }
                }
            }
            catch (Exception) { throw; }
        }

        /// <summary>
        /// Opens the page for a uri in a region, or brings its existing tab to the front. With
        /// multiple set, a new instance is always created. A KeyObject passed by the caller is
        /// changed in place and becomes the page's key.
        /// </summary>
        public static void Navigate(string region, string uri, bool multiple = false
            , KeyObject KeyObject = null)
        {
            var thread = new Thread
            (
                delegate ()
                {
                    // This is the same lock used by CloseView and FocusView, so navigation
                    // requests do not overlap.
                    lock (threadLocker)
                    try
                    {
                        if (!RegionManager.Regions.ContainsRegionWithName(region)) { throw new ArgumentException("Region \"" + region + "\" not found"); }

                        rkPage view = null;

                        if (!ListedViews.Contains(uri)) { throw new ArgumentException("View \"" + uri + "\" wurde nicht gefunden."); }

                        if (!OpenViews.Contains(uri)) { OpenViews.Add(uri); }

                        // The first page in the region whose ToString() equals the uri counts as
                        // already open.
                        foreach (var s in RegionManager.Regions[region].Views)
                        {
                            if (s is rkPage && s.ToString() == uri)
                            {
                                view = (rkPage)s;
                                break;
                            }
                        }

                        // A new page is created when none was found or when multiple is true;
                        // otherwise the else branch only selects the existing tab.
                        if (view == null || multiple == true)
                        {
                            Application.Current.Dispatcher.Invoke(delegate
                            {
                                // The uri doubles as the registration name for the service-locator
                                // lookup.
                                view = ServiceLocator.GetInstance<rkPage>(uri);
                                
                                if (view == null) { throw new Exception("View konnte nicht geladen werden."); }

                                if (KeyObject == null) 
                                { 
                                    // MenueMainId is the MenueId of the first menu item whose
                                    // ViewName equals the uri. It is Guid.Empty when there are no
                                    // menu items or none match; for example, with no item named
                                    // after the uri, MenueMainId is Guid.Empty.
                                    view.KeyObject = new KeyObject() 
                                    { 
                                        Region = region, 
                                        View = uri, 
                                        ViewGuid = view.ViewGuid,
                                        MenueMainId = Static.Menue.MenuItems != null && Static.Menue.MenuItems.Where(w => w.ViewName == uri).FirstOrDefault() != null ? Static.Menue.MenuItems.Where(w => w.ViewName == uri).FirstOrDefault().MenueId : Guid.Empty,
                                        EventAggregator = EventAggregator 
                                    }; 
                                
                                }
                                else { view.KeyObject = KeyObject;
                                    // Region, View, ViewGuid, MenueMainId and EventAggregator are
                                    // overwritten on the caller's object, so the caller sees these
                                    // values after the call.
                                    view.KeyObject.Region = region; 
                                    view.KeyObject.View = uri;
                                    view.KeyObject.ViewGuid = view.ViewGuid;
                                    view.KeyObject.MenueMainId = Static.Menue.MenuItems != null && Static.Menue.MenuItems.Where(w => w.ViewName == uri).FirstOrDefault() != null ? Static.Menue.MenuItems.Where(w => w.ViewName == uri).FirstOrDefault().MenueId : Guid.Empty;
                                view.KeyObject.EventAggregator = EventAggregator; }

                                // A PopUpDataContext on the passed key replaces the page's own
                                // DataContext. In either case the view-model receives the key
                                // before OnKeySet is called, so OnKeySet can read KeyObject.
                                if (view.DataContext != null)
                                {
                                    if ((KeyObject?.PopUpDataContext) != null) { view.DataContext = KeyObject.PopUpDataContext; }

                                    ((ViewModelBase)view.DataContext).KeyObject = view.KeyObject;
                                    ((ViewModelBase)view.DataContext).OnKeySet(((ViewModelBase)view.DataContext).KeyObject);
                                }
                                else
                                {
                                    if (KeyObject?.PopUpDataContext != null)
                                    {
                                        view.DataContext = KeyObject.PopUpDataContext;
                                        ((ViewModelBase)view.DataContext).KeyObject = view.KeyObject;
                                        ((ViewModelBase)view.DataContext).OnKeySet(((ViewModelBase)view.DataContext).KeyObject);
                                    }
                                }
                                
                                // Adding the page fires the adapter's Add handler, which creates
                                // and selects the ClosableTab for it.
                                RegionManager.AddToRegion(region, view);
                            });

                            // Activation and OnViewLoad run in a second dispatcher call, after the
                            // page is already in the region.
                            Application.Current.Dispatcher.Invoke(delegate
                            {
                                Navigation.RegionManager.Regions[region].Activate(view);
                                ((ViewModelBase)(view.DataContext)).OnViewLoad();

                            });
                        }
                        else
                        {
                            // When no new page is made, every tab whose view-model key has View
                            // equal to the uri is selected in turn. If several match, the last one
                            // stays selected.
                            Application.Current.Dispatcher.Invoke(delegate
                            {
                                if (TabControls != null)
                                {
                                    foreach (var item in TabControls?.Items)
                                    {
                                        if (item != null && ((ClosableTab)item).Datacontext != null && ((ViewModelBase)((ClosableTab)item).Datacontext).KeyObject != null && ((ViewModelBase)((ClosableTab)item).Datacontext).KeyObject.View == uri)
                                        {
                                            TabControls.SelectedItem = item;
                                        }
                                    }
                                }
                            });
                        }

                    }
                    catch (Exception ex) { MessageBox.Show(ex.Message, "Fehler", MessageBoxButton.OK, MessageBoxImage.Error); }
                }
            );

            thread.Start();
        }

        /// <summary>
        /// Selects the tab of an already open uri on a background thread and adds the uri to
        /// OpenViews. Errors are shown in a message box, and a null TabControls causes one as well.
        /// </summary>
        public static void FocusView(string region, string uri)
        {
            var thread = new Thread
            (
                delegate ()
                {
                    lock (threadLocker)
                    try
                    {
                        if (!RegionManager.Regions.ContainsRegionWithName(region)) { throw new ArgumentException("Region \"" + region + "\" not found"); }

                        if (!ListedViews.Contains(uri)) { throw new ArgumentException("View \"" + uri + "\" wurde nicht gefunden."); }

                        if (!OpenViews.Contains(uri)) { OpenViews.Add(uri); }

                        rkPage view = null;

                        foreach (var s in RegionManager.Regions[region].Views)
                        {
                            if (s is rkPage && s.ToString() == uri)
                            {
                                view = (rkPage)s;
                                break;
                            }
                        }

                        Application.Current.Dispatcher.Invoke(delegate
                        {
                            // Matching is done on the view-model's KeyObject.View, so a tab whose
                            // data context has no key can never be selected here.
                            foreach (var item in TabControls.Items)
                            {
                                if (item != null && ((ClosableTab)item).Datacontext != null && ((ViewModelBase)((ClosableTab)item).Datacontext).KeyObject != null && ((ViewModelBase)((ClosableTab)item).Datacontext).KeyObject.View == uri)
                                {
                                    TabControls.SelectedItem = item;
                                }
                            }
                        });
                    }
                    catch (Exception ex) { MessageBox.Show(ex.Message, "Fehler", MessageBoxButton.OK, MessageBoxImage.Error); }
                }
            );

            thread.Start();
        }
    }

    [Export]
    public class TabControlRegionAdapter : RegionAdapterBase<TabControl>
    {
        /// <summary>
        /// Holds the most recently added view, whether or not it is a startup tab.
        /// </summary>
        private ITabItemView startupTab;

        [ImportingConstructor]
        public TabControlRegionAdapter(IRegionBehaviorFactory factory) : base(factory) { }

        protected override void Adapt(IRegion region, TabControl regionTarget)
        {
            // Adds and removals in the region's view collection are mirrored onto the TabControl;
            // other collection actions are ignored.
            region.Views.CollectionChanged += (s, e) =>
            {
                if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Add)
                {
					ItemCollection items = regionTarget.Items;
					foreach (ITabItemView item in e.NewItems)
					{
						ClosableTab tabItem = new ClosableTab();
						// IsStartupTab is copied before Title is set, because the Title setter
						// uses it to decide whether to build the close context menu.
						tabItem.IsStartupTab = item.IsStartupTab;
						tabItem.Datacontext = item.Datacontext;
						tabItem.Title = item.TabName;
						Frame frame = new Frame();
						// The tab holds the page inside a Frame, and the Remove branch finds the
						// tab again by comparing the Frame's content with the removed view.
						frame.Content = item;
						tabItem.Content = frame;
						if (item.IsStartupTab)
						{
							item.CloseButton = Visibility.Collapsed;
						}
						else
						{
							item.CloseButton = Visibility.Visible;
						}
						startupTab = item;
						// The index is the item count before the Add, so it is zero-based; the
						// first tab gets 0, the second gets 1.
						item.TabItemIndex = regionTarget.Items.Count;
						items.Add(tabItem);
						regionTarget.SelectedItem = tabItem;
						// This exposes the control to Navigation, which uses it to select and
						// close tabs.
						Navigation.TabControls = regionTarget;
					}
				}
                if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Remove)
                {
					ItemCollection items = regionTarget.Items;
					foreach (ITabItemView item in e.OldItems)
					{
						// Finds the tab whose Frame holds the removed view.
						items.Remove(items.OfType<ClosableTab>().FirstOrDefault(t => t.Content is Frame frame && frame.Content == item));
					}
					// After a removal, the last remaining tab is selected; a ClosableTab passes
					// the ITabItemView cast unchanged.
					if (regionTarget.Items.Count > 0)
						regionTarget.SelectedItem = regionTarget.Items[regionTarget.Items.Count - 1] as ITabItemView;
					Navigation.TabControls = regionTarget;
                }
            };
        }
		protected override IRegion CreateRegion()
		{
			// In an AllActiveRegion every view counts as active, which makes the ActiveViews test
			// in CloseViewDirectly true for each page the region holds.
			return new AllActiveRegion();
		}
	}

    /// <summary>
    /// A tab item with a CloseableHeader. It shows its close button when selected or hovered and
    /// closes on a click or a middle click. For tabs that are not startup tabs it offers a context
    /// menu with close, close others and close all. Startup tabs cannot be closed through any of
    /// its paths.
    /// </summary>
    internal class ClosableTab : TabItem, ITabItemView
    {
        public ICommand CloseMe { get; set; }
        public ICommand CloseAll { get; set; }

        public ClosableTab()
        {
            var closeableHeader = new CloseableHeader();
            Header = closeableHeader;

            closeableHeader.headerGrid.PreviewMouseDown += HeaderGrid_PreviewMouseDown;

            // IsStartupTab still has its default false at this point, so the close button always
            // starts visible. Later visibility comes from the selection and mouse handlers.
            if (IsStartupTab)
            {
                closeableHeader.button_close.Visibility = Visibility.Hidden;
            }
            else
            {
                closeableHeader.button_close.Visibility = Visibility.Visible;
            }


            closeableHeader.button_close.MouseEnter += Button_close_MouseEnter;
            closeableHeader.button_close.MouseLeave += Button_close_MouseLeave;

            closeableHeader.button_close.Click += Button_close_Click;

            // Any mouse move or key press over the tab re-reads the view-model's NewTitle.
            MouseMove += ClosableTab_MouseMove;
            KeyDown += ClosableTab_KeyDown;

            CloseMe = new DelegateCommand(OnCloseMe);
            CloseAll = new DelegateCommand(OnCloseAll);
        }

        public void CloseThisTab(bool automatic =false)
        {
            OnCloseView(automatic);
        }

        /// <summary>
        /// The "close others" menu item passes "1", which is replaced by this tab's Datacontext
        /// string; "close all" passes null. The value is published as ViewEventCloseAll to every
        /// subscribed tab.
        /// </summary>
        private void OnCloseAll(object obj)
        {
            if (obj != null)
            {
                obj = Datacontext.ToString();
            }
            Navigation.EventAggregator.GetEvent<ViewEventCloseAll>().Publish(obj);
        }

        /// <summary>
        /// Runs as the CloseMe command and as the ViewEventCloseAll handler. It closes the tab when
        /// the payload is null, or when the payload differs from its own Datacontext string. For
        /// "close others", only the tab whose Datacontext string equals the payload stays open.
        /// </summary>
        private void OnCloseMe(object obj)
        {
            if (obj == null || obj.ToString() != Datacontext.ToString())
            {
                OnCloseView();
            }
        }

        private void ClosableTab_KeyDown(object sender, KeyEventArgs e) { CheckChanged(); }

        private void ClosableTab_MouseMove(object sender, System.Windows.Input.MouseEventArgs e) { CheckChanged(); }

        /// <summary>
        /// A non-empty NewTitle that differs from the label text replaces the title. The label
        /// content must already be set, because ToString() is called on it.
        /// </summary>
        public void CheckChanged()
        {
            if (Datacontext != null && !string.IsNullOrEmpty(((ViewModelBase)Datacontext).NewTitle) && ((ViewModelBase)Datacontext).NewTitle != ((CloseableHeader)Header).label_TabTitle.Content.ToString()) { Title = ((ViewModelBase)Datacontext).NewTitle; }
        }

        public void OnRefreshTitle(string obj) { Title = obj; }

        /// <summary>
        /// Besides setting the label text, the setter rebuilds the context menu and the event
        /// subscription each time it runs, and it does so only for tabs that are not startup tabs.
        /// </summary>
        public string Title
        {
            set
            {
                ((CloseableHeader)Header).label_TabTitle.Content = value;

                if (!IsStartupTab)
                {
                    var w = ((CloseableHeader)Header).headerGrid;
                    // Removing the handler before adding it keeps exactly one PreviewMouseDown
                    // handler, even though the constructor already added one and the title may be
                    // set many times.
                    w.PreviewMouseDown -= HeaderGrid_PreviewMouseDown;
                    w.PreviewMouseDown += HeaderGrid_PreviewMouseDown;

                    w.ContextMenu = new ContextMenu();
                    w.ContextMenu.Items.Add(new MenuItem() { Header = "Tab schließen", Command = CloseMe });
                    w.ContextMenu.Items.Add(new MenuItem() { Header = "Alle außer diesem schließen", Command = CloseAll, CommandParameter = "1" });
                    w.ContextMenu.Items.Add(new MenuItem() { Header = "Alle schließen", Command = CloseAll });

                    // Unsubscribe followed by Subscribe keeps one subscription per tab.
                    // Navigation.EventAggregator must be set before the first title is assigned.
                    Navigation.EventAggregator.GetEvent<ViewEventCloseAll>().Unsubscribe(OnCloseMe);
                    Navigation.EventAggregator.GetEvent<ViewEventCloseAll>().Subscribe(OnCloseMe);
                }
            }
        }

        /// <summary>
        /// A middle click on the header closes tabs that are not startup tabs, the same way as the
        /// close button.
        /// </summary>
        private void HeaderGrid_PreviewMouseDown(object sender, MouseButtonEventArgs e) { if (e.MiddleButton == MouseButtonState.Pressed) { if (!IsStartupTab) { Button_close_Click(this, null); } } }

        protected override void OnSelected(RoutedEventArgs e)
        {
            base.OnSelected(e);

            // The close button shows on the selected tab, and startup tabs lose any context menu.
            if (!IsStartupTab) { ((CloseableHeader)Header).button_close.Visibility = Visibility.Visible; }
            if (IsStartupTab) { ((CloseableHeader)Header).headerGrid.ContextMenu = null; }
        }

        protected override void OnUnselected(RoutedEventArgs e)
        {
            base.OnUnselected(e);

            { ((CloseableHeader)Header).button_close.Visibility = Visibility.Hidden; }

            if (IsStartupTab) { ((CloseableHeader)Header).headerGrid.ContextMenu = null; }
        }

        protected override void OnMouseEnter(System.Windows.Input.MouseEventArgs e)
        {
            base.OnMouseEnter(e);

            if (!IsStartupTab)
            {
                ((CloseableHeader)Header).button_close.Visibility = Visibility.Visible;
            }

            if (IsStartupTab)
            {
                ((CloseableHeader)Header).headerGrid.ContextMenu = null;
            }
        }

        protected override void OnMouseLeave(System.Windows.Input.MouseEventArgs e)
        {
            base.OnMouseLeave(e);

            // Leaving a selected tab keeps its button visible; it hides only on tabs that are not
            // selected.
            if (!IsSelected)
            {
                ((CloseableHeader)Header).button_close.Visibility = Visibility.Hidden;
            }
        }

        private void Button_close_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e) { ((CloseableHeader)Header).button_close.Foreground = Brushes.Red; }

        private void Button_close_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e) { ((CloseableHeader)Header).button_close.Foreground = Brushes.Black; }

        private void Button_close_Click(object sender, RoutedEventArgs e) { OnCloseView(); }

        /// <summary>
        /// Only tabs that are not startup tabs and have a data context can close. When automatic is
        /// false, the view-model's CloseTab runs first, and the tab leaves its parent TabControl
        /// only if CanClose is true after that.
        /// </summary>
        private void OnCloseView(bool automatic = false)
        {
            if (!IsStartupTab)
            {
                if (Datacontext != null)
                {
                    if (!automatic)
                    {
                        ((ViewModelBase)Datacontext).CloseTab(this, null);
                    }
                    if (Parent != null)
                    {
                        if (((TabControl)Parent).Items != null)
                        {
                            if (((ViewModelBase)Datacontext).CanClose) { ((TabControl)Parent).Items.Remove(this); }
                        }
                    }


                }
            }
        }

        public bool IsStartupTab { get; set; }
        public int TabItemIndex { get; set; }
        public string TabName { get; set; }
        public Visibility CloseButton { get; set; }
        public Visibility NoSave { get; set; }
        public object Datacontext { get; set; }
    }
}
