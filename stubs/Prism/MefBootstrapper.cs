// Stand-in for Prism's Microsoft.Practices.Prism.MefExtensions (not served by any registry here):
// composes the application with MEF, creates the shell and its regions, then initializes the modules.
using Microsoft.Practices.Prism.Modularity;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.ServiceLocation;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace Microsoft.Practices.Prism.MefExtensions
{
    public abstract class MefBootstrapper
    {
        public AggregateCatalog AggregateCatalog { get; protected set; }
        public CompositionContainer Container { get; protected set; }

        public void Run()
        {
            AggregateCatalog = new AggregateCatalog();
            ConfigureAggregateCatalog();
            Container = new CompositionContainer(AggregateCatalog);

            var serviceLocator = new MefServiceLocatorAdapter(Container);
            Container.ComposeExportedValue<IServiceLocator>(serviceLocator);
            ServiceLocator.SetLocatorProvider(() => serviceLocator);

            RegionAdapterMappings mappings = ConfigureRegionAdapterMappings();
            DependencyObject shell = CreateShell();
            if (shell != null)
            {
                CreateRegions(shell, mappings, Container.GetExportedValue<IRegionManager>());
                InitializeShell();
            }

            // Every exported IModule is initialized in container order, with no module catalog or
            // dependency ordering, unlike Prism's module manager.
            foreach (IModule module in Container.GetExportedValues<IModule>())
                module.Initialize();
        }

        /// <summary>Adds this assembly, whose exports (region manager, event aggregator) every application needs.</summary>
        protected virtual void ConfigureAggregateCatalog()
        {
            AggregateCatalog.Catalogs.Add(new AssemblyCatalog(typeof(MefBootstrapper).Assembly));
        }

        protected virtual RegionAdapterMappings ConfigureRegionAdapterMappings()
        {
            var mappings = new RegionAdapterMappings();
            // Only ContentControl is mapped here, while Prism also maps Selector and ItemsControl,
            // so a region on another control type makes GetMapping throw.
            mappings.RegisterMapping(typeof(ContentControl), new ContentControlRegionAdapter(Container.GetExportedValue<IRegionBehaviorFactory>()));
            return mappings;
        }

        protected abstract DependencyObject CreateShell();

        protected virtual void InitializeShell()
        {
        }

        private static void CreateRegions(DependencyObject element, RegionAdapterMappings mappings, IRegionManager regionManager)
        {
            string regionName = RegionManager.GetRegionName(element);
            if (!string.IsNullOrEmpty(regionName))
                regionManager.Regions.Add(mappings.GetMapping(element.GetType()).Initialize(element, regionName));

            foreach (DependencyObject child in LogicalTreeHelper.GetChildren(element).OfType<DependencyObject>())
                CreateRegions(child, mappings, regionManager);
        }
    }

    /// <summary>IServiceLocator over the MEF container; the key is the export's contract name.</summary>
    public class MefServiceLocatorAdapter : ServiceLocatorImplBase
    {
        private readonly CompositionContainer container;

        public MefServiceLocatorAdapter(CompositionContainer container)
        {
            this.container = container;
        }

        protected override object DoGetInstance(Type serviceType, string key)
        {
            return container.GetExports(serviceType, null, key).FirstOrDefault()?.Value;
        }

        protected override IEnumerable<object> DoGetAllInstances(Type serviceType)
        {
            return container.GetExports(serviceType, null, null).Select(export => export.Value);
        }
    }
}
