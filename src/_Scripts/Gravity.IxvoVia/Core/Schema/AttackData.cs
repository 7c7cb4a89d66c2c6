namespace Gravity.IxvoVia
{
    //攻击目标类型
    public class AttackData
    {
        /// <summary>
        /// Plain text and an icon name; any of them stays null until set.
        /// </summary>
        public string Title;
        public string Description;
        public string IconName;
    }
}
