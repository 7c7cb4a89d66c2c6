/*
 * Holds plain data used around the game: a record of the open menu panels, page and message box; a
 * struct of level results; and a tracker that fires unlock callbacks when a task goes from locked
 * to unlocked.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Gravity.IxvoVia;

namespace GameDataType
{
	/// <summary>
	/// 保存選單視窗狀態.
	/// </summary>
	[Serializable]
	public class OpenMenuRecord
	{
		private List<string> menuPanels;

		private OpenPageType page;

		private string messageBox;

		public OpenMenuRecord()
		{
			menuPanels = new List<string>();
		}

		public List<string> MenuPanels {
			get {
				return menuPanels;
			}
		}

		public OpenPageType Page {
			get {
				return page;
			}
		}

		public string MessageBox {
			get {
				return messageBox;
			}
		}

		/// <summary>
		/// Clears this record, then copies the other's panel names into its own list, so later
		/// changes to either list leave the other alone.
		/// </summary>
		public void SetData(OpenMenuRecord other)
		{
			Rset();

			page = other.page;
			messageBox = other.messageBox;

			menuPanels.AddRange(other.menuPanels);
		}

		public void Rset()
		{
			menuPanels.Clear();

			page = OpenPageType.None;
			messageBox = string.Empty;
		}

		public void BuildMenu(List<string> panelList, OpenPageType page)
		{
			Rset();

			menuPanels.AddRange(panelList);
			this.page = page;
		}

		public void SetMessageBox(string name)
		{
			messageBox = name;
		}
	}
	/// <summary>
	/// 儲存遊戲關卡戰果
	/// </summary>
	[Serializable]
	public struct StatisticData
	{
		public bool isSuccess;

		// 關卡的模式紀錄
		public GameLevelModeType levelModel;
		// 分數
		public long score;
		public float scoreScale;

		// 星級紀錄
		// 收集比例
		public float progress;
		// 幾個星星被取得
		public int starLevel;
		// 最後評分的 Grade 
		public string levelGrade;

		// 金幣
		public long coinCount;
		public float coinScale;
		// 累積值
		public int exprienceCount;

		// 石板
		public int keyCount;
		public int keyMaxCount;
		// 寶箱數
		public int treasureBoxCount;

		public bool tutorialMode;

		// 碎片回饋
		public string fragmentID;

		// 寶石
		public int dogFoodCount;

		//鑽石
		public long diamondCount;

		//任務值
		public int taskValueCount;

		/// <summary>
		/// Fields not set here, such as progress, tutorialMode, fragmentID, dogFoodCount,
		/// diamondCount and taskValueCount, keep their values.
		/// </summary>
		public void Reset()
		{
			isSuccess = false;
			levelModel = GameLevelModeType.None;
			score = 0;
			scoreScale = 0;
			starLevel = 0;
			levelGrade = string.Empty;
			coinCount = 0;
			coinCount = 0;
			exprienceCount = 0;
			keyCount = 0;
			keyMaxCount = 0;
			treasureBoxCount = 0;
		}
	}

	public class UnlockTaskItem
	{
		private UnlockState initState;
		private UnlockState currentState;

		private Action unlockDelegate;
		private bool isFirstUpdate = true;
		/// <summary>
		/// The first call fixes the starting state for the item's lifetime; every later call only
		/// updates the current state.
		/// </summary>
		public void Update(UnlockState state)
		{
			if (isFirstUpdate)
			{
				initState = state;
				isFirstUpdate = false;
			}
			else
			{
				currentState = state;
			}

		}

		/// <summary>
		/// Callbacks run only when the item started as Lock and is now Unlock. The state then
		/// becomes PopMSGBox, so repeated checks stay quiet until Update reports Unlock again.
		/// Without callbacks the state stays Unlock.
		/// </summary>
		public void CheckUnlockState()
		{
			if (initState != UnlockState.Lock)
			{
				return;
			}
			
			if (currentState != UnlockState.Unlock)
			{
				return;
			}

			if (unlockDelegate!=null)
			{
				unlockDelegate();
				currentState = UnlockState.PopMSGBox;
			}
		}

		public void AddCallBack(Action callBack)
		{
			if (callBack!=null)
			{
				unlockDelegate += callBack;
			}
		}

		public void RemoveAllCallBack()
		{
			if (unlockDelegate !=null)
			{
				unlockDelegate = null;
			}
		}


		public void RemoveCallBack(Action callBack)
		{
			if (unlockDelegate != null && callBack!=null)
			{
				unlockDelegate -= callBack;
			}
		}
	}
}
