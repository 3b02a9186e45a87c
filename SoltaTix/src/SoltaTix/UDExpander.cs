/*
 * An Expander that records its header text when loaded and calls SetSettings on every expand and
 * collapse, before the base class handles the change. SaveIsExpanded is a dependency property that
 * defaults to true.
 */
using System;
using System.Windows;
using System.Windows.Controls;


namespace SoltaTix
{
    /// <summary>
    /// An implementation of an UDExpander.
    /// </summary>
    public class UDExpander : Expander, IDisposable
    {
        public static DependencyProperty SaveIsExpandedProperty = DependencyProperty.Register("SaveIsExpanded", typeof(bool), typeof(UDExpander), new PropertyMetadata(true));
        /// <summary>
        /// Each instance gets its own value at construction.
        /// </summary>
        private Guid UDExpanderGuid = Guid.NewGuid();
        private string ControllName = string.Empty;

        public UDExpander()
        {
            this.Loaded += UDExpander_Loaded;
        }

        public void Dispose()
        {
            this.Loaded -= UDExpander_Loaded;
        }

        private void UDExpander_Loaded(object sender, RoutedEventArgs e)
        {
            // Taken on every Loaded event from Header.ToString(), so a header object that does not
            // override ToString yields its type name, and a null header yields an empty string.
            this.ControllName = this.Header != null ? this.Header.ToString() : string.Empty;
        }

        protected override void OnExpanded()
        {
            // Called before base.OnExpanded, so it runs before the Expanded event reaches
            // listeners; OnCollapsed keeps the same order.
            this.SetSettings();
            base.OnExpanded();
        }

        protected override void OnCollapsed()
        {
            this.SetSettings();
            base.OnCollapsed();
        }

        private void SetSettings()
        {
          
        }

        public bool SaveIsExpanded
        {
            get { return (bool)GetValue(SaveIsExpandedProperty); }
            set { SetValue(SaveIsExpandedProperty, value); }
        }

    }
}
