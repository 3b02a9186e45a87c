/*
 * Bootstraps a Prism application through MEF: the shell is resolved by type and export name, then
 * centered and shown. Modules are loaded from working-directory DLLs, either all of them or those
 * matching each filter pattern, and the string form of every discovered part is stored in
 * Navigation.ListedViews. rkTabPage regions are mapped to the exported TabControlRegionAdapter.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.ComponentModel.Composition.Hosting;
using System.ComponentModel.Composition.Primitives;
using Microsoft.Practices.Prism.MefExtensions;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.Unity;
using Microsoft.Practices.ServiceLocation;

namespace Navigation
{
    public class Bootstrapper : MefBootstrapper
    {
        private string ViewName;
        /// <summary>
        /// Shell type passed to the service locator; it is typeof(object) when only a name is
        /// given.
        /// </summary>
        private Type _Type;
        private List<string> _ModulFilter = new List<string>();
        private UnityContainer myContainer = new UnityContainer();

        public Bootstrapper(string viewName)
        {
            // Ohne Typ wird die Shell allein über ihren Namen gefunden.
            this._Type = typeof(object);
            this.ViewName = viewName;
        }

        public Bootstrapper(Type type, string viewName, List<string> modulFilter)
        {
            this._Type = type;
            // The filter list is kept by reference and must not be null, since
            // ConfigureAggregateCatalog reads its Count.
            this._ModulFilter = modulFilter;
            this.ViewName = viewName;
        }

        protected override DependencyObject CreateShell()
        {
            // The resolved instance must be a DependencyObject, or the cast throws.
            return (DependencyObject)ServiceLocator.Current.GetInstance(this._Type, this.ViewName);
        }

        protected override void InitializeShell()
        {
            base.InitializeShell();
            Application.Current.MainWindow.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            Application.Current.MainWindow.Show();
        }

        public void SetWindowSize(double width, double height)
        {
            Application.Current.MainWindow.Height = height;
            Application.Current.MainWindow.Width = width;
        }

        public void SetWindowPosition(double top, double left)
        {
            Application.Current.MainWindow.Left = left;
            Application.Current.MainWindow.Top = top;
        }


        protected override void ConfigureAggregateCatalog()
        {
            base.ConfigureAggregateCatalog();
            // With no patterns, every DLL in the working directory is scanned; otherwise one
            // DirectoryCatalog is added per pattern, so a DLL matched by two patterns is
            // catalogued twice.
            if (this._ModulFilter.Count == 0)
                this.AggregateCatalog.Catalogs.Add(new DirectoryCatalog(".", "*.dll"));
            else
            {
                foreach (string searchPattern in _ModulFilter)
                    this.AggregateCatalog.Catalogs.Add(new DirectoryCatalog(".", searchPattern));
            }
            // ListedViews is replaced, not appended to; the local container exists only to
            // enumerate the aggregate catalog's part definitions, including those the base method
            // added.
            Navigation.ListedViews = new List<string>();
            CompositionContainer compositionContainer = new CompositionContainer(this.AggregateCatalog);
            foreach (ComposablePartDefinition partDefinition in compositionContainer.Catalog)
                Navigation.ListedViews.Add(partDefinition.ToString());
        }

        protected override RegionAdapterMappings ConfigureRegionAdapterMappings()
        { 
            // Create the default mappings 
            var mappings = base.ConfigureRegionAdapterMappings();
            // Add our customized mappings 
            mappings.RegisterMapping(typeof(rkTabPage), Container.GetExportedValue<TabControlRegionAdapter>()); 
            return mappings; 
        }
        


    }
}
