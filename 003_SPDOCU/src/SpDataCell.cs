/*
 * Row and column position of a cell, with a display name and a row-visibility flag that defaults
 * to visible.
 */
namespace SP_DOCU
{
    public class SpDataCell
    {
        public int RowIndex;
        public int ColumnIndex;
        public string DisplayName;
        public bool RowVisible = true;

        public SpDataCell(int rowIndex, int columnIndex)
        {
            RowIndex = rowIndex;
            ColumnIndex = columnIndex;
        }
    }
}
