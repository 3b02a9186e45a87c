/*
 * Walks the element tree of a control. GetChildren collects the elements under a control: its
 * visual children, the child of a Popup (an open drop-down's entries sit there, outside the visual
 * tree below the control) and, with logical set, its logical children too; with recursive set, it
 * goes down to the leaves. Each element is listed once. GetParentOfType climbs to the nearest
 * ancestor of a type.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Media.Media3D;

namespace Helper
{
    public static class Childs
    {
        public static List<DependencyObject> GetChildren(DependencyObject parent, bool recursive, bool logical)
        {
            var children = new List<DependencyObject>();
            if (parent != null)
                Collect(parent, recursive, logical, children, new HashSet<DependencyObject>());
            return children;
        }

        private static void Collect(DependencyObject parent, bool recursive, bool logical, List<DependencyObject> children, HashSet<DependencyObject> seen)
        {
            var direct = new List<DependencyObject>();
            if (parent is Visual || parent is Visual3D)
            {
                for (int i = 0; i < VisualTreeHelper.GetChildrenCount(parent); i++)
                    direct.Add(VisualTreeHelper.GetChild(parent, i));
            }
            if (parent is Popup popup && popup.Child != null)
                direct.Add(popup.Child);
            if (logical)
                direct.AddRange(LogicalTreeHelper.GetChildren(parent).OfType<DependencyObject>());

            foreach (DependencyObject child in direct.Where(seen.Add))
            {
                children.Add(child);
                if (recursive)
                    Collect(child, recursive, logical, children, seen);
            }
        }

        /// <summary>
        /// The nearest ancestor of type T, through the visual parent or else the logical one; null
        /// when there is none.
        /// </summary>
        public static T GetParentOfType<T>(DependencyObject child) where T : DependencyObject
        {
            DependencyObject parent = GetParent(child);
            while (parent != null && !(parent is T))
                parent = GetParent(parent);
            return parent as T;
        }

        private static DependencyObject GetParent(DependencyObject child)
        {
            DependencyObject parent = child is Visual || child is Visual3D ? VisualTreeHelper.GetParent(child) : null;
            return parent ?? LogicalTreeHelper.GetParent(child);
        }
    }
}
