namespace Gravity.IxvoVia
{
    //场景加载提示
    public class SceneLoadTipsItemData
    {
        /// <summary>
        /// Lower-case name, unlike most schema fields; it is null until set.
        /// </summary>
        public string tipsText;
    }
}
