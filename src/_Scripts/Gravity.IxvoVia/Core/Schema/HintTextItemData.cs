namespace Gravity.IxvoVia
{
    //提示文字
    public class HintTextItemData
    {
        /// <summary>
        /// Each class in this file holds one string, null until set.
        /// </summary>
        public string ItemText;
    }

    //玩家头像
    public class PlayerAvaterItemData
    {
        public string iconName;
    }
}
