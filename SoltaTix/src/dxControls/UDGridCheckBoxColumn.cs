/*
 * Checkbox column type derived from ExtendedDataGridCheckBoxColumn, adding no behavior.
 */
using ExtendedGrid.ExtendedColumn;

namespace dxControls
{
    public class UDGridCheckBoxColumn : ExtendedDataGridCheckBoxColumn
    {
        public UDGridCheckBoxColumn()
        {
        }
    }
}
