/*
 * Asset holding a list of folder entries, each with a recursive flag and its own list of sprite
 * paths.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SpriteTableConfig : ScriptableObject
{
	[Serializable]
	public class Item
	{
		public string folderPath;
		public bool recursive;
		public List<string> spritePathList = new List<string>();
	}

	public List<Item> itemList = new List<Item>();
}
