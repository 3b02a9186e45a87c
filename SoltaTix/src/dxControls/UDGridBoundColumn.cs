/*
 * Bound column type derived from ExtendedDataGridBoundColumn, adding no behavior.
 */
using ExtendedGrid.ExtendedColumn;

namespace dxControls
{
    public class UDGridBoundColumn : ExtendedDataGridBoundColumn
    {
        public UDGridBoundColumn()
        {
        }
    }
}
