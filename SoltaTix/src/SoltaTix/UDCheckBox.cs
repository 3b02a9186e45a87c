/*
 * CheckBox that is vertically centered and whose clicks toggle only between checked and unchecked,
 * never the indeterminate state.
 */
using System.Windows;
using System.Windows.Controls;

namespace SoltaTix
{
    public class UDCheckBox : CheckBox
    {
        /// <summary>
        /// CheckBox for Datagrid Template
        /// </summary>
        public UDCheckBox() : base()
        {
            this.VerticalAlignment = VerticalAlignment.Center;
            this.IsThreeState = false;
        }
    }
}
