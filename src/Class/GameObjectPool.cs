/*
 * Reuses GameObjects grouped by a string key. CreateObject first looks in that key's list for an
 * inactive instance and reactivates it at the given pose. If none is free, it instantiates the
 * prefab and records the copy. MyDestory only deactivates an object, which is what makes it
 * findable again. Clear and ClearAll drop the lists but leave the objects in the scene.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameObjectPool : MonoBehaviour
{
	/// <summary>
	/// The field is static, so every caller shares one pool, and it lives as long as the app domain
	/// does.
	/// </summary>
	private static Dictionary<string, List<GameObject>> dic = new Dictionary<string, List<GameObject>>();

	public GameObjectPool()
	{
	}

	private static void Add(string key, GameObject go)
	{
		if (!GameObjectPool.dic.ContainsKey(key))
		{
			GameObjectPool.dic.Add(key, new List<GameObject>());
		}
		GameObjectPool.dic[key].Add(go);
	}

	public static void MyDestory(GameObject destoryGo)
	{
		destoryGo.SetActive(false);
	}

	private static GameObject FindUsable(string key)
	{
		if (dic.ContainsKey(key))
		{
			for (int i = 0; i < GameObjectPool.dic[key].Count; i++)
			{
				// Unity's null check also skips entries whose objects were destroyed. The first
				// inactive entry in list order is returned.
				if (null != GameObjectPool.dic[key][i] && !GameObjectPool.dic[key][i].activeSelf)
				{
					return GameObjectPool.dic[key][i];
				}
			}
		}
		return null;
	}

	public static GameObject CreateObject(string key, GameObject go, Vector3 position, Quaternion quaternion)
	{
		GameObject gameObject = GameObjectPool.FindUsable(key);
		if (null != gameObject)
		{
			gameObject.transform.position = position;
			gameObject.transform.rotation = quaternion;
			gameObject.SetActive(true);
		}
		else
		{
			gameObject = (Object.Instantiate(go, position, quaternion) as GameObject);
			GameObjectPool.Add(key, gameObject);
		}
		return gameObject;
	}

    public static void Clear(string key)
    {
        GameObjectPool.dic.Remove(key);
    }

    public static void ClearAll()
    {
        GameObjectPool.dic.Clear();
    }
}
