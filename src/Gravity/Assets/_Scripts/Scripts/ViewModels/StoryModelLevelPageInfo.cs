/// <summary>
/// Stores a chapter and level node index, where -1 in both means nothing is stored.
/// </summary>
public class StoryModelLevelPageInfo
{
	public int levelChapter;
	public int levelNodeIndex;

	public StoryModelLevelPageInfo ()
	{
		CleanInfo ();
	}

	private bool IsHaveInfo()
	{
		return levelNodeIndex >= 0 && levelChapter >= 0;
	}

	public void CleanInfo()
	{
		levelChapter = -1;
		levelNodeIndex = -1;
	}
}
