// Stand-in for Prism's module types (Microsoft.Practices.Prism.Modularity and
// Microsoft.Practices.Prism.MefExtensions.Modularity; not served by any registry here).
using System;
using System.ComponentModel.Composition;

namespace Microsoft.Practices.Prism.Modularity
{
    public interface IModule
    {
        void Initialize();
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class ModuleAttribute : Attribute
    {
        public string ModuleName { get; set; }
    }
}

namespace Microsoft.Practices.Prism.MefExtensions.Modularity
{
    /// <summary>Exports the module as an IModule, so that the bootstrapper initializes it.</summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public class ModuleExportAttribute : ExportAttribute
    {
        public ModuleExportAttribute(Type moduleType) : base(typeof(Microsoft.Practices.Prism.Modularity.IModule))
        {
        }
    }
}
