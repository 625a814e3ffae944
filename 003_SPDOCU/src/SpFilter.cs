/*
 * Filter mode plus the column index that FormFilter uses for Row-mode checkbox labels.
 */
namespace SP_DOCU
{
    public class SpFilter
    {
        public SpFilterMode FilterMode = SpFilterMode.Column;
        public int Index = 0;
        public SpFilter(SpFilterMode spFilterMode, int index = 0)
        {
            FilterMode = spFilterMode;
            Index = index;
        }
    }
}
