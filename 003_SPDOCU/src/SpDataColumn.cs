/*
 * Display settings for the column at Index: name, width, visibility, title case and comma line
 * breaks; Width starts at -1.
 */
using System;

namespace SP_DOCU
{
    public class SpDataColumn
    {
        public int Index;
        public string DisplayName = string.Empty;
        public int Width = -1;
        public bool Visible = true;
        public bool UseTitleCase = false;
        public bool LineBreakComma = false;

        public SpDataColumn(int _Index)
        {
            Index = _Index;
        }
    }
}
