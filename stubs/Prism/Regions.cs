// Stand-in for Prism's Microsoft.Practices.Prism.Regions (not served by any registry here):
// named regions in the shell, each adapted to its control, that views are added to and activated in.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace Microsoft.Practices.Prism.Regions
{
    public interface IRegion
    {
        string Name { get; set; }
        ObservableCollection<object> Views { get; }
        ObservableCollection<object> ActiveViews { get; }
        void Add(object view);
        void Remove(object view);
        void Activate(object view);
    }

    public interface IRegionManager
    {
        RegionCollection Regions { get; }
        IRegionManager AddToRegion(string regionName, object view);
    }

    /// <summary>Prism fills regions from registered view types; here views are only added by name.</summary>
    public interface IRegionViewRegistry
    {
    }

    /// <summary>The stand-in attaches no region behaviors; the adapters are only handed the factory.</summary>
    public interface IRegionBehaviorFactory
    {
    }

    public interface IRegionAdapter
    {
        IRegion Initialize(object regionTarget, string regionName);
    }

    public class RegionCollection
    {
        private readonly Dictionary<string, IRegion> regions = new Dictionary<string, IRegion>();

        public IRegion this[string regionName] => regions[regionName];

        public bool ContainsRegionWithName(string regionName) => regions.ContainsKey(regionName);

        public void Add(IRegion region) => regions.Add(region.Name, region);
    }

    [Export(typeof(IRegionManager))]
    [Export(typeof(IRegionViewRegistry))]
    public class RegionManager : IRegionManager, IRegionViewRegistry
    {
        /// <summary>
        /// The property has no change callback here, so setting RegionName alone creates no region,
        /// unlike Prism; regions come only from the bootstrapper's single walk over the shell.
        /// </summary>
        public static readonly DependencyProperty RegionNameProperty =
            DependencyProperty.RegisterAttached("RegionName", typeof(string), typeof(RegionManager));

        public static void SetRegionName(DependencyObject regionTarget, string regionName) => regionTarget.SetValue(RegionNameProperty, regionName);

        public static string GetRegionName(DependencyObject regionTarget) => (string)regionTarget.GetValue(RegionNameProperty);

        public RegionCollection Regions { get; } = new RegionCollection();

        public IRegionManager AddToRegion(string regionName, object view)
        {
            Regions[regionName].Add(view);
            return this;
        }
    }

    [Export(typeof(IRegionBehaviorFactory))]
    public class RegionBehaviorFactory : IRegionBehaviorFactory
    {
    }

    public class Region : IRegion
    {
        public string Name { get; set; }
        public ObservableCollection<object> Views { get; } = new ObservableCollection<object>();
        public ObservableCollection<object> ActiveViews { get; } = new ObservableCollection<object>();

        public virtual void Add(object view) => Views.Add(view);

        /// <summary>
        /// A view that is not in the region is ignored here; Prism throws.
        /// </summary>
        public virtual void Remove(object view)
        {
            ActiveViews.Remove(view);
            Views.Remove(view);
        }

        /// <summary>
        /// A view that was never added can still be activated here; Prism throws.
        /// </summary>
        public virtual void Activate(object view)
        {
            if (!ActiveViews.Contains(view))
                ActiveViews.Add(view);
        }
    }

    /// <summary>Every view is active from the moment it is added (tabs).</summary>
    public class AllActiveRegion : Region
    {
        public override void Add(object view)
        {
            base.Add(view);
            ActiveViews.Add(view);
        }
    }

    /// <summary>Activating a view deactivates the one before it.</summary>
    public class SingleActiveRegion : Region
    {
        public override void Activate(object view)
        {
            if (ActiveViews.Contains(view))
                return;
            ActiveViews.Clear();
            ActiveViews.Add(view);
        }
    }

    public class RegionAdapterMappings
    {
        private readonly Dictionary<Type, IRegionAdapter> mappings = new Dictionary<Type, IRegionAdapter>();

        public void RegisterMapping(Type controlType, IRegionAdapter adapter) => mappings[controlType] = adapter;

        /// <summary>The adapter of the control's own type, else of its nearest mapped base type.</summary>
        public IRegionAdapter GetMapping(Type controlType)
        {
            for (Type type = controlType; type != null; type = type.BaseType)
            {
                if (mappings.TryGetValue(type, out IRegionAdapter adapter))
                    return adapter;
            }
            throw new KeyNotFoundException("No region adapter for " + controlType.FullName);
        }
    }

    public abstract class RegionAdapterBase<T> : IRegionAdapter where T : class
    {
        protected RegionAdapterBase(IRegionBehaviorFactory regionBehaviorFactory)
        {
        }

        public IRegion Initialize(object regionTarget, string regionName)
        {
            IRegion region = CreateRegion();
            region.Name = regionName;
            Adapt(region, (T)regionTarget);
            return region;
        }

        protected abstract void Adapt(IRegion region, T regionTarget);

        protected abstract IRegion CreateRegion();
    }

    /// <summary>Shows the region's active view as the control's Content.</summary>
    public class ContentControlRegionAdapter : RegionAdapterBase<ContentControl>
    {
        public ContentControlRegionAdapter(IRegionBehaviorFactory regionBehaviorFactory) : base(regionBehaviorFactory) { }

        protected override void Adapt(IRegion region, ContentControl regionTarget)
        {
            // Only changes to the active views reach Content, so an added view stays hidden until
            // it is activated; Prism's adapter activates the first added view when none is active.
            region.ActiveViews.CollectionChanged += (s, e) => regionTarget.Content = region.ActiveViews.FirstOrDefault();
        }

        protected override IRegion CreateRegion() => new SingleActiveRegion();
    }
}
