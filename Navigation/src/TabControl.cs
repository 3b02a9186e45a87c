/*
 * Declares two TabControl subclasses that add nothing but a static, object-typed HeaderProperty
 * property.
 */
using Navigation.Static;
using System.Windows;
using System.Windows.Controls;

namespace Navigation
{
    public class rkTabControl : TabControl
    {
        public rkTabControl()
        {
        }

        public static object HeaderProperty { get; internal set; }
    }

    public class rkTabPage : TabControl
    {
        public rkTabPage()
        {
        }

        public static object HeaderProperty { get; set; }
    }
}
