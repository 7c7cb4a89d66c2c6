namespace Gravity.IxvoVia
{
    //获取途径
    public class CollectWayItemData
    {
        /// <summary>
        /// LevelChapter and LevelID start at zero, and PageName at its enum's zero value.
        /// </summary>
        public string ItemID;
        public string Title;
        public string Description;
        public int LevelChapter;
        public int LevelID;
        public OpenPageType PageName;
        public string PanelName;
    }
}
