/*
 * Registers the module with Prism through MEF, and on initialization adds two entries to the
 * shared static menu list: one opens the drive view and one opens the image list, both in
 * MainRegion.
 */
using Navigation.Model;
using Navigation.Static;
using Microsoft.Practices.Prism.Modularity;
using Microsoft.Practices.Prism.MefExtensions.Modularity;
using Microsoft.Practices.Prism.PubSubEvents;
using System;
using System.Collections.ObjectModel;
using System.Windows.Controls;
using System.Windows;
namespace Modul.Main
{
    [ModuleExport(typeof(ModulOptionenExport))]
    public class ModulOptionenExport: IModule
    {
        public void Initialize()
        {
            // Creating the list when it is absent keeps the Add calls from meeting null.
            if(Navigation.Static.Menue.MenuItems==null)
                Navigation.Static.Menue.MenuItems = new ObservableCollection<MenueModel>();
            // Pos 10 and 20 place the drive entry before the image list.
            Navigation.Static.Menue.MenuItems.Add(new MenueModel() { MenueId = Guid.Parse("21EED8C9-905C-428E-9A12-C467A574F0A2"), MenueTitle = "Laufwerk", IconName = "oxygen/devices/drive-harddisk", RegionName = "MainRegion", ViewName = "Modul.View.DriveView", Pos = 10, SubPos = 0 });
            Navigation.Static.Menue.MenuItems.Add(new MenueModel() { MenueId = Guid.Parse("D04A8034-2404-46A3-8A85-E09D93C5AE13"), MenueTitle = "Bilderliste", IconName = "oxygen/mimetypes/application-x-egon", RegionName = "MainRegion", ViewName = "Modul.View.ImageListView", Pos = 20, SubPos = 0 });
        }
    }
}
