/*
 * Builds a two-level WPF menu from the static list of menu models when the view model is
 * constructed. Top-level entries have no MainId and are ordered by Pos; their children have a
 * MainId equal to the parent's MenueId and are ordered by SubPos. Each item stores its MenueId as
 * text in Uid, so the one shared click handler can look the model up again. That handler navigates
 * when the entry names a view and a region; otherwise it acts on the entry's custom value.
 */
using Microsoft.Practices.Prism.Commands;
using Navigation;
using Navigation.Events;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows;
using Navigation.Model;
using System.Windows.Media.Imaging;
using System.Windows.Controls;

namespace ViewModel
{
    [Export]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class MenueViewModel : ViewModelBase
    {
        #region Private Properties
        /// <summary>
        /// This is a flat list of every entry, and parent and child are linked only through MainId
        /// and MenueId.
        /// </summary>
        private IEnumerable<MenueModel> menue;
        private ObservableCollection<MenuItem> menueitems;


        #endregion

        #region Public Properties

        public IEnumerable<MenueModel> Menue
        {
            get { return menue; }
            set
            {
                menue = value;
                OnPropertyChanged(() => Menue);
            }
        }
        private List<Modul.Menue.Model.MenueModel> bindingDatei = new List<Modul.Menue.Model.MenueModel>();
        public ObservableCollection<MenuItem> MenueItems
        {
            get { return menueitems; }
            set { menueitems = value; OnPropertyChanged(() => MenueItems); }
        }

        #endregion

        [ImportingConstructor]
        public MenueViewModel()
        {
            // The menu is filled during construction, so MenueItems already holds the items when
            // the view sets this object as its DataContext.
            OnLogin(null);
        }

        private void OnLogin(object obj)
        {

            Menue = Navigation.Static.Menue.MenuItems;

            MenueItems = new ObservableCollection<MenuItem>();

            #region MainMenu
            foreach (MenueModel item in Menue.Where(w => w.MainId == null).OrderBy(o => o.Pos))
            {
                // A top-level item keeps its icon as a pack URI string in Tag, while a child gets
                // an Image in Icon.
                MenuItem ms = new MenuItem { Header = item.MenueTitle, Tag = GetImageString(item.IconName), Uid = item.MenueId.ToString() };

                // A handler is attached only when the entry has a view or a custom value; a plain
                // parent entry just opens its submenu.
                if (!string.IsNullOrEmpty(item.ViewName) || !string.IsNullOrEmpty(item.CustomValue))
                    ms.Click += Menue_Click;

                // Only two levels are built, so an entry whose MainId points to a child or to no
                // top-level entry never appears.
                IEnumerable<MenueModel> datas = Menue.Where(w => w.MainId == item.MenueId).OrderBy(o => o.SubPos);
                #region SubMenu
                foreach (MenueModel d in datas)
                {
                    MenuItem mn = new MenuItem { Header = d.MenueTitle, Uid = d.MenueId.ToString(), Icon = GetImage(d.IconName) };


                    if (!string.IsNullOrEmpty(d.ViewName) || !string.IsNullOrEmpty(d.CustomValue))
                        mn.Click += Menue_Click;

                    ms.Items.Add(mn);
                }
                #endregion
                MenueItems.Add(ms);
            }
            #endregion


            OnPropertyChanged(() => MenueItems);
        }


        void Menue_Click(object sender, RoutedEventArgs e)
        {


            // Uid came from MenueId.ToString(), so Guid.Parse turns it back into the same id; the
            // steps below assume that the id is still in Menue.
            MenueModel md = Menue.Where(w => w.MenueId == Guid.Parse(((MenuItem)sender).Uid)).FirstOrDefault();


            // Navigation needs both names, so an entry with a ViewName but no RegionName falls
            // through to the custom-value branch.
            if (!string.IsNullOrEmpty(md.ViewName) && !string.IsNullOrEmpty(md.RegionName))
            {
                Navigation.Navigation.Navigate(md.RegionName, md.ViewName, md.MultipleOpen);
            }
            else
            {
                if (!string.IsNullOrEmpty(md.CustomValue))
                {
                    // ToLower makes the match case-insensitive; "help" and any unlisted value do
                    // nothing.
                    switch (md.CustomValue.ToLower())
                    {
                        case "exit":
                            OnCloseApp(this);
                            break;
                        case "help":
                            break;
                        // These are zoom percentages: for example, "120" becomes 1.2 and is
                        // published as the new zoom factor.
                        case "50":
                        case "60":
                        case "70":
                        case "80":
                        case "90":
                        case "100":
                        case "110":
                        case "120":
                        case "130":
                        case "140":
                        case "150":

                            Navigation.Navigation.EventAggregator.GetEvent<SetZoomEvent>().Publish(Convert.ToDouble(md.CustomValue) / 100);
                            break;
                    }
                }
            }
        }





        /// <summary>
        /// Loads a PNG from the Images folder of the MediaResources assembly and sizes it as a
        /// square of IconSize; an ArgumentException returns an empty Image.
        /// </summary>
        public Image GetImage(string ImageName, double IconSize = 16)
        {
            Image image = new Image();
            try
            {



                BitmapImage templateLogo = new BitmapImage(new Uri("pack://application:,,,/MediaResources;component/Resources/Images/" + ImageName + ".png"));

                image = new Image { Source = templateLogo, Width = IconSize, Height = IconSize };
            }
            catch (ArgumentException)
            {
                return new Image();
            }

            return image;
        }

        /// <summary>
        /// Builds the same resource URI as GetImage, returned as text for the Tag of top-level
        /// items.
        /// </summary>
        public string GetImageString(string ImageName)
        {
            return string.Format("pack://application:,,,/MediaResources;component/Resources/Images/{0}.png", ImageName);
        }

        #region IDisposable Support
        private bool IsDisposed { get; set; }

        /// <summary>
        /// The finally block always marks the object as disposed and calls the base method, even
        /// when Dispose is called again.
        /// </summary>
        protected override void Dispose(bool isDisposing)
        {
            try
            {
                if (!IsDisposed)
                {
                    if (isDisposing)
                    {
                    }
                }
            }
            finally
            {
                IsDisposed = true;
                base.Dispose(isDisposing);
            }
        }
        #endregion
    }
}
