namespace Gravity.IxvoVia
{
	/// <summary>
	/// RichText is 0, so an unset content type is treated as RichText.
	/// </summary>
	public enum MailContentType
	{
		RichText, //普通文本内容
		Html, //Html内嵌网页
        URL, //外部链接  目前url里会做特殊处理 设计需保证url中不存在$字符
	}
}
