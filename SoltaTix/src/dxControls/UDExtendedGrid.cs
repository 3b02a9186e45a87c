/*
 * Derives a grid from ExtendedDataGrid and adds no behavior of its own.
 */
using ExtendedGrid.ExtendedGridControl;

namespace dxControls
{
    public class UDExtendedGrid : ExtendedDataGrid
    {
        public UDExtendedGrid()
        {

        }
    }
}
