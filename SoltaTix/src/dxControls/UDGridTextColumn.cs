/*
 * Text column type derived from ExtendedDataGridTextColumn, adding no behavior.
 */
using ExtendedGrid.ExtendedColumn;

namespace dxControls
{
    public class UDGridTextColumn : ExtendedDataGridTextColumn
    {
        public UDGridTextColumn()
        {
        }
    }
}
