// Stand-in for the ExtendedGrid control library (not served by any registry here): the grid and its
// column types are WPF's own DataGrid and columns, with none of the library's extras.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace ExtendedGrid.ExtendedGridControl
{
    public class ExtendedDataGrid : DataGrid
    {
    }
}

namespace ExtendedGrid.ExtendedColumn
{
    /// <summary>Shows the bound value as text and edits it in a TextBox.</summary>
    public class ExtendedDataGridBoundColumn : DataGridBoundColumn
    {
        protected override FrameworkElement GenerateElement(DataGridCell cell, object dataItem)
        {
            var textBlock = new TextBlock();
            if (Binding != null)
                BindingOperations.SetBinding(textBlock, TextBlock.TextProperty, Binding);
            return textBlock;
        }

        protected override FrameworkElement GenerateEditingElement(DataGridCell cell, object dataItem)
        {
            var textBox = new TextBox();
            if (Binding != null)
                BindingOperations.SetBinding(textBox, TextBox.TextProperty, Binding);
            return textBox;
        }
    }

    public class ExtendedDataGridCheckBoxColumn : DataGridCheckBoxColumn
    {
    }

    public class ExtendedDataGridTextColumn : DataGridTextColumn
    {
    }
}
