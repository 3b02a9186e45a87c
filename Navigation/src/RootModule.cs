/*
 * Exported Prism module whose constructor stores the injected region registry, region manager,
 * service locator and event aggregator in static members of Navigation, so they are available to
 * code that runs after the module is composed. Initialize then seeds the shared static menu.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using Microsoft.Practices.Prism.Modularity;
using Microsoft.Practices.Prism.MefExtensions.Modularity;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.ServiceLocation;
using Microsoft.Practices.Prism.PubSubEvents;
using Navigation.Static;
using Navigation.Model;

namespace Navigation
{
    [Module(ModuleName = "RootModule")]
    [ModuleExport(typeof(RootModule))]
    public class RootModule: IModule
    {
        [ImportingConstructor]
        public RootModule(IRegionViewRegistry regionViewRegistry, IRegionManager regionManager, IServiceLocator serviceLoc, IEventAggregator eventAgg)
        {
            Navigation.RegionViewRegistry = regionViewRegistry;
            Navigation.RegionManager = regionManager;
            Navigation.ServiceLocator = serviceLoc;
            Navigation.EventAggregator = eventAgg;
        }
        
        public virtual void Initialize()
        {
            // The collection is created only when absent, so items already added by other code are
            // kept; each call appends without checking for duplicates.
            if (Menue.MenuItems == null) Menue.MenuItems = new ObservableCollection<MenueModel>();
            Menue.MenuItems.Add(new MenueModel { MenueId = Guid.Parse("e5a6c9d4-8dfa-41a5-9ce9-ac60e6be4c7d"), MenueTitle = "Datei", IconName = "oxygen/mimetypes/inode-directory", Pos = 5, SubPos = 0 });

            // MainId equals the MenueId of the "Datei" entry, which nests this item under it.
            Menue.MenuItems.Add(new MenueModel { MenueId = Guid.Parse("d1270a43-2dc9-4268-8156-8b10f86578ac"), MenueTitle = "Beenden", IconName = "oxygen/actions/application-exit", MainId = Guid.Parse("e5a6c9d4-8dfa-41a5-9ce9-ac60e6be4c7d"), CustomValue = "exit", Pos = 0, SubPos = 100 });
        }


    }
}
