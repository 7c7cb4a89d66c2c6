/*
 * Static wrappers that pass item adds and removes to the red point manager and do nothing when no
 * manager instance is found.
 */
using UnityEngine;

public class RedPointUtility {
	
	public static void AddItem(BaseNodeType category, object item)
	{
		if(RedPointManager.Instance == null)
		{
			return;
		}
		
		RedPointManager.Instance.AddItem(category, item);
	}
	
	public static void RemoveItem(BaseNodeType category, object item)
	{
		if(RedPointManager.Instance == null)
		{
			return;
		}
		
		RedPointManager.Instance.RemoveItem(category, item);
	}
}
