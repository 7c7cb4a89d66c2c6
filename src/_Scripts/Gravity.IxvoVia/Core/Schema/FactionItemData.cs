namespace Gravity.IxvoVia
{
    //宠物阵营
    public class FactionItemData
    {
        /// <summary>
        /// Only an icon name and a display name; each is null until set.
        /// </summary>
        public string IconName;
        public string Name;
    }
}
