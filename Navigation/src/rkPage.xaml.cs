/*
 * Hosts a view model as a tab page: it mirrors its DataContext into Datacontext, reloads the view
 * model on F5, and renames its tab whenever a title-change event arrives and the view model's
 * NewTitle differs. Closing can start from the close button, a middle-click wheel command, a
 * close-all event or CloseThisTab, and every path funnels into OnCloseView. Zoom is shared through
 * the event aggregator: SetZoomEvent applies a zoom to every subscribed page, and GetZoomEvent
 * makes each page publish its current ZoomFactor as a SendZoomEvent.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Microsoft.Practices.Prism.Commands;
using Navigation.Events;
using MouseButton = System.Windows.Input.MouseButton;

namespace Navigation
{
    public class rkPage : ZoomableWindow, ITabItemView, IdxPage, INotifyPropertyChanged
    {
        /// <summary>
        /// Set to a fresh Guid in the constructor, so every page instance has a distinct id.
        /// </summary>
        private Guid viewGuid;
        private string tabName;
        private bool isStartupTab;
        private Visibility closeButton;

        public ICommand CloseTabBtn { get; set; }
        public ICommand CloseMe { get; set; }
        public ICommand CloseAll { get; set; }
        public ICommand Wheel { get; set; }
        public event PropertyChangedEventHandler PropertyChanged = delegate { };

        public rkPage()
        {
            ViewGuid = Guid.NewGuid();
            EventAggregator.GetEvent<SetZoomEvent>().Subscribe(OnSetZoom);
            EventAggregator.GetEvent<GetZoomEvent>().Subscribe(OnSendZoom);
            this.DataContextChanged += dxPage_DataContextChanged;
            this.PreviewKeyUp += DxPage_PreviewKeyUp;
            this.CloseTabBtn = new DelegateCommand<object>(OnClose);
            this.CloseMe = new DelegateCommand(OnCloseMe);
            this.CloseAll = new DelegateCommand(OnCloseAll);
            this.Wheel = new DelegateCommand(OnWheel);
            EventAggregator.GetEvent<ViewEventCloseAll>().Subscribe(OnCloseMe);
            // The payload is ignored: on every title-change event each live page re-reads its own
            // view model's NewTitle, and it renames only when that title is non-empty and differs
            // from TabName.
            EventAggregator.GetEvent<ViewEventChangeTitle>().Subscribe(s =>
            {
                if (this.Datacontext != null)
                {
                    if (!string.IsNullOrEmpty(((ViewModelBase)this.Datacontext).NewTitle) && this.TabName != ((ViewModelBase)this.Datacontext).NewTitle)
                    {
                        this.TabName = ((ViewModelBase)this.Datacontext).NewTitle;

                    }
                }

            });
        }

        public Guid ViewGuid
        {
            get => viewGuid;
            set => viewGuid = value;
        }

        /// <summary>
        /// Runs the close path only while the middle button is held, so a plain wheel action does
        /// nothing.
        /// </summary>
        private void OnWheel(object obj)
        {
            if (Mouse.MiddleButton == MouseButtonState.Pressed)
            {
                this.OnCloseView();
            }
        }

        private void OnClose(object obj)
        {
            OnCloseView();
        }

        public void CloseThisTab(bool automatic = false)
        {
            OnCloseView(automatic);
        }

        /// <summary>
        /// A non-null argument is replaced by this page's Datacontext text, and all pages, this one
        /// included, receive it through their OnCloseMe subscription. Pages whose Datacontext text
        /// matches stay open, so the sender survives. A null argument closes every page that allows
        /// it.
        /// </summary>
        private void OnCloseAll(object obj)
        {
            if (obj != null)
            {
                obj = Datacontext.ToString();
            }

            EventAggregator.GetEvent<ViewEventCloseAll>().Publish(obj);
        }

        /// <summary>
        /// A null payload or a mismatched Datacontext text closes this page; a matching text keeps
        /// it.
        /// </summary>
        private void OnCloseMe(object obj)
        {
            if (obj == null || obj.ToString() != this.Datacontext?.ToString())
            {
                this.OnCloseView();
            }
        }

        private void DxPage_PreviewKeyUp(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // The Datacontext null check prevents the ViewModelBase cast from running before any
            // data context is set.
            if (e.Key == Key.F5 && Datacontext != null)
            {
                ((ViewModelBase)this.Datacontext).OnLoad();
            }
        }

        protected override void OnInitialized(EventArgs e)
        {
            // getUserZoomValue always returns 1.0, so each page starts at zoom 1.0 before any
            // SetZoomEvent arrives.
            this.OnSetZoom(this.getUserZoomValue());
            base.OnInitialized(e);
        }

        private void dxPage_DataContextChanged(object sender, System.Windows.DependencyPropertyChangedEventArgs e)
        {
            // Every OnCloseView, title and F5 path reads this copy and casts it to ViewModelBase.
            this.Datacontext = this.DataContext;
        }

        public int TabItemIndex { get; set; }

        public string TabName
        {
            get => tabName;
            set
            {
                tabName = value;
                OnPropertyChanged("TabName");
            }
        }

        public bool IsStartupTab
        {
            get => isStartupTab;
            set
            {
                isStartupTab = value;
                OnPropertyChanged("IsStartupTab");
                // Startup tabs hide their close button, and OnCloseView also refuses to close
                // them.
                if (IsStartupTab)
                {
                    CloseButton = Visibility.Collapsed;
                }
                else
                {
                    CloseButton = Visibility.Visible;
                }
            }
        }

        public Visibility CloseButton
        {
            get => closeButton;
            set
            {
                closeButton = value;
                OnPropertyChanged("CloseButton");
            }
        }

        public object Datacontext { get; set; }

        public KeyObject KeyObject { get; set; }
        public KeyObject PopUpKeyObject { get; set; }

        private void OnSetZoom(double d)
        {
            this.SetZoom(d);
        }

        private void OnSendZoom(object obj)
        {
            EventAggregator.GetEvent<SendZoomEvent>().Publish(this.ZoomFactor);
        }

        private double getUserZoomValue()
        {
            return 1.0;
        }

        /// <summary>
        /// Startup tabs and pages without a Datacontext are never closed. Inside a TabControl, the
        /// view model's CloseTab is asked first unless the close is automatic, and the page is then
        /// removed from the tab's Items only when CanClose is true. Outside a TabControl, CloseTab
        /// is called even for automatic closes, and the view model handles the rest.
        /// </summary>
        private void OnCloseView(bool automatic = false)
        {
            if (!this.IsStartupTab && this.Datacontext != null && this.Parent is TabControl)
            {
                if (!automatic)
                {
                    ((ViewModelBase)this.Datacontext).CloseTab(this, null);
                }

                if (this.Parent != null && ((TabControl)this.Parent).Items != null && ((ViewModelBase)this.Datacontext).CanClose)
                {
                    ((TabControl)this.Parent).Items.Remove(this);
                }


            }
            else if (!this.IsStartupTab && this.Datacontext != null && !(this.Parent is TabControl))
            {
                ((ViewModelBase)this.Datacontext).CloseTab(this, null);
            }
        }

        public void OnPropertyChanged(string propertyName)
        {
            // The handler is copied to a local before it is invoked, so an unsubscribe between the
            // check and the call cannot null it out.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null) handler(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
