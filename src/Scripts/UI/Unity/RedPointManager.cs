/*
 * Tracks red points as counts that flow through a graph configured in the inspector, and exposes
 * one bound bool per red point. Items are added to or removed from a base node category. The
 * change in that category's item count goes to each observer the category lists. Each observer
 * adds the change to its own count, sets its bound property to count > 0, and passes the same
 * change on to its next observers, recursively. Awake builds the lookup tables from the inspector
 * arrays, Start registers the bindings, and OnDestroy clears the tables and the static instance.
 */
using UnityEngine;
using System.Collections.Generic;
using Gravity.DataBinding;

public class RedPointManager : BindableMonoBehaviour {
	
	#region Data Member
	private const string BindName = "RedPointManager";

    //Mission
    private bool dailyMissionTab = false;
    private bool achievementMissionTab = false;

    //MainMenu
    private bool missionIcon = false;
    private bool vipIcon = false;
    private bool dailyMissionIcon = false;

    //PetInfo
    private bool petLotteryIcon = false;
    private bool petIcon = false;
    private bool petNormalBtn = false;
    private bool petAdvanceBtn = false;

    //HeroImprint
    private bool imprintIcon = false;
    private bool imprintTab = false;

    //HeroEvolve
    private bool evolutionIcon = false;

    //IdentityUpgrade
    private bool roleIcon = false;

    //Rune
    private bool runeIcon = false;

    //MechaUpgrade
    private bool mechaIcon = false;

    //TreasurePanel
    private bool storyLevelTreasureA = false;
    private bool storyLevelTreasureB = false;
    private bool storyLevelTreasureC = false;
    private bool storyLevelTabA = false;
    private bool storyLevelTabB = false;
    private bool storyLevelTabC = false;
    private bool storyLevelIcon = false;
    private bool timeGachaboxIcon = false;

    //ArenaPanel
    private bool endlessIcon = false;
    private bool endlessRankIcon = false;

    //MailPanel
    private bool mailIcon = false;

    //Config
    public RedNodeItem[] itemArray;
    /// <summary>
    /// Each entry names an observer and the observers that receive its changes.
    /// </summary>
    public RedNodeObserverItem[] observerArray;

	/// <summary>
	/// Built in Awake from itemArray, with one entry per category.
	/// </summary>
	private Dictionary<BaseNodeType, RedNodeItem> redNodeDic;
	private Dictionary<ObserverType, RedNodeObserverItem> observerDic;

	/// <summary>
	/// Set in Awake, found by a scene search while still unset, and cleared in OnDestroy.
	/// </summary>
	private static RedPointManager instance;
	#endregion

    #region BindingProperty

    public bool DailyMissionTab
    {
        get { return dailyMissionTab; }
        set { this.SetProperty(ref dailyMissionTab, value, "DailyMissionTab"); }
    }

    public bool AchievementMissionTab
    {
        get { return achievementMissionTab; }
        set { this.SetProperty(ref achievementMissionTab, value, "AchievementMissionTab"); }
    }

    public bool MissionIcon
    {
        get { return missionIcon; }
        set { this.SetProperty(ref missionIcon, value, "MissionIcon"); }
    }

    public bool VipIcon
    {
        get { return vipIcon; }
        set { this.SetProperty(ref vipIcon, value, "VipIcon"); }
    }

    public bool DailyMissionIcon
    {
        get { return dailyMissionIcon; }
        set { this.SetProperty(ref dailyMissionIcon, value, "DailyMissionIcon"); }
    }

    public bool PetLotteryIcon
    {
        get { return petLotteryIcon; }
        set { this.SetProperty(ref petLotteryIcon, value, "PetLotteryIcon"); }
    }

    public bool PetIcon
    {
        get { return petIcon; }
        set { this.SetProperty(ref petIcon, value, "PetIcon"); }
    }

    public bool PetNormalBtn
    {
        get { return petNormalBtn; }
        set { this.SetProperty(ref petNormalBtn, value, "PetNormalBtn"); }
    }

    public bool PetAdvanceBtn
    {
        get { return petAdvanceBtn; }
        set { this.SetProperty(ref petAdvanceBtn, value, "PetAdvanceBtn"); }
    }

    public bool ImprintIcon
    {
        get { return imprintIcon; }
        set { this.SetProperty(ref imprintIcon, value, "ImprintIcon"); }
    }

    public bool ImprintTab
    {
        get { return imprintTab; }
        set { this.SetProperty(ref imprintTab, value, "ImprintTab"); }
    }

    public bool EvolutionIcon
    {
        get { return evolutionIcon; }
        set { this.SetProperty(ref evolutionIcon, value, "EvolutionIcon"); }
    }

    public bool RoleIcon
    {
        get { return roleIcon; }
        set { this.SetProperty(ref roleIcon, value, "RoleIcon"); }
    }

    public bool RuneIcon
    {
        get { return runeIcon; }
        set { this.SetProperty(ref runeIcon, value, "RuneIcon"); }
    }

    public bool MechaIcon
    {
        get { return mechaIcon; }
        set { this.SetProperty(ref mechaIcon, value, "MechaIcon"); }
    }

    public bool StoryLevelTreasureA
    {
        get { return storyLevelTreasureA; }
        set { this.SetProperty(ref storyLevelTreasureA, value, "StoryLevelTreasureA"); }
    }

    public bool StoryLevelTreasureB
    {
        get { return storyLevelTreasureB; }
        set { this.SetProperty(ref storyLevelTreasureB, value, "StoryLevelTreasureB"); }
    }

    public bool StoryLevelTreasureC
    {
        get { return storyLevelTreasureC; }
        set { this.SetProperty(ref storyLevelTreasureC, value, "StoryLevelTreasureC"); }
    }

    public bool StoryLevelTabA
    {
        get { return storyLevelTabA; }
        set { this.SetProperty(ref storyLevelTabA, value, "StoryLevelTabA"); }
    }

    public bool StoryLevelTabB
    {
        get { return storyLevelTabB; }
        set { this.SetProperty(ref storyLevelTabB, value, "StoryLevelTabB"); }
    }

    public bool StoryLevelTabC
    {
        get { return storyLevelTabC; }
        set { this.SetProperty(ref storyLevelTabC, value, "StoryLevelTabC"); }
    }

    public bool StoryLevelIcon
    {
        get { return storyLevelIcon; }
        set { this.SetProperty(ref storyLevelIcon, value, "StoryLevelIcon"); }
    }

    public bool TimeGachaboxIcon
    {
        get { return timeGachaboxIcon; }
        set { this.SetProperty(ref timeGachaboxIcon, value, "TimeGachaboxIcon"); }
    }

    public bool EndlessIcon
    {
        get { return endlessIcon; }
        set { this.SetProperty(ref endlessIcon, value, "EndlessIcon"); }
    }

    public bool EndlessRankIcon
    {
        get { return endlessRankIcon; }
        set { this.SetProperty(ref endlessRankIcon, value, "EndlessRankIcon"); }
    }

    public bool MailIcon
    {
        get { return mailIcon; }
        set { this.SetProperty(ref mailIcon, value, "MailIcon"); }
    }

    #endregion

	public static RedPointManager Instance
	{
		get
		{
			// When the static is unset, for example before Awake or after OnDestroy, this falls
			// back to a scene search, which gives null if no manager exists.
			if(instance == null)
			{
				instance = FindObjectOfType<RedPointManager>();
			}
			
			return instance;
		}
	}

	#region MonoBehaviour
	
	void Awake()
	{
		instance = this;

		// Done in Awake so the tables exist before Start methods elsewhere in the scene add items.
		redNodeDic = new Dictionary<BaseNodeType, RedNodeItem>();
		foreach (var item in itemArray) {
			// Dictionary.Add throws on a repeated key, so each category and each observer may
			// appear only once in the arrays.
			redNodeDic.Add(item.category, item);
		}
		
		observerDic = new Dictionary<ObserverType, RedNodeObserverItem>();
		foreach (var item in observerArray) {
			observerDic.Add(item.observer, item);
		}
	}

	void Start () 
	{
        // Registered under BindName so views can bind to the red point properties.
        BindUtility.AddSource(this, BindName);
	}

	void OnDestroy () {

        redNodeDic.Clear();
        observerDic.Clear();

        redNodeDic = null;
        observerDic = null;

        BindUtility.RemoveSource(this);

		// Cleared so Instance searches again instead of returning this destroyed manager.
		instance = null;
	}

	#endregion

	#region 链式传递线

	public void AddItem(BaseNodeType category, object item)
	{
		RedNodeItem pItem = null;
		if(!redNodeDic.TryGetValue(category, out pItem))
		{
			// Categories missing from itemArray are ignored.
			return;
		}

		//物体已添加则返回
		if(pItem.ownItemList.Contains(item))
		{
			// An item already held is ignored, so adding the same object twice counts once;
			// Contains compares with the object's equality.
			return;
		}
		
		// delta is the count after the change minus the count before; here it is always 1, since
		// the item was absent.
		int size = pItem.ownItemList.Count;

		pItem.ownItemList.Add(item);

		//红点观察者增加数量
		int delta = pItem.ownItemList.Count - size;
		pItem.NotifyObserverNode(delta);
	}

	public void RemoveItem(BaseNodeType category, object item)
	{
		RedNodeItem pItem = null;
		if(!redNodeDic.TryGetValue(category, out pItem))
		{
			return;
		}
		
		//物体必须在队列中才减一
		if(!pItem.ownItemList.Contains(item))
		{
			return;
		}
		
		int size = pItem.ownItemList.Count;

		pItem.ownItemList.Remove(item);

		//红点观察者增加数量
		int delta = pItem.ownItemList.Count - size;
		// Same as adding, but the count drops, for example from 3 to 2, so delta is -1 and every
		// reachable observer loses one.
		pItem.NotifyObserverNode(delta);
	}

	/// <summary>
	/// One step of the chain. For example, if DailyMissionTab lists MissionIcon as next, one item
	/// added under a category that feeds DailyMissionTab moves both counts from 0 to 1 and sets
	/// both bound properties to true.
	/// </summary>
	private void RefreshObserverNodes(ObserverType observer, int delta)
	{
		RedNodeObserverItem pItem = null;
		if(!observerDic.TryGetValue(observer, out pItem))
		{
			// An observer missing from observerArray ends the chain here, without updating any
			// property.
			return;
		}

		//红点个数替换
		pItem.count += delta;

        //红点属性数据更新
        UpdateObserverPropertyChange(observer, pItem.count);

		// The next observers get the same delta, not this node's total, so each count is the sum
		// of its inputs. The nextNodeItems links must form no cycle, since each hop recurses and
		// nothing stops a loop.
		pItem.NotifyNextNode(delta);//连续传递
	}

    /// <summary>
    /// Maps an observer to its bound property; a count of 0 or below shows no red point. None and
    /// unlisted observers change nothing.
    /// </summary>
    private void UpdateObserverPropertyChange(ObserverType observer, int count)
    {
        switch (observer)
        {
            case ObserverType.None:
                break;
            case ObserverType.DailyMissionTab:
                this.DailyMissionTab = (count > 0);
                break;
            case ObserverType.AchievementMissionTab:
                this.AchievementMissionTab = (count > 0);
                break;
            case ObserverType.MissionIcon:
                this.MissionIcon = (count > 0);
                break;
            case ObserverType.VIPIcon:
                this.VipIcon = (count > 0);
                break;
            case ObserverType.DailyRewardIcon:
                this.DailyMissionIcon = (count > 0);
                break;
            case ObserverType.PetLotteryIcon:
                this.PetLotteryIcon = (count > 0);
                break;
            case ObserverType.PetIcon:
                this.PetIcon = (count > 0);
                break;
            case ObserverType.ImprintIcon:
                this.ImprintIcon = (count > 0);
                break;
            case ObserverType.ImprintTab:
                this.ImprintTab = (count > 0);
                break;
            case ObserverType.StoryLevelTreasureA:
                this.StoryLevelTreasureA = (count > 0);
                break;
            case ObserverType.StoryLevelTreasureB:
                this.StoryLevelTreasureB = (count > 0);
                break;
            case ObserverType.StoryLevelTreasureC:
                this.StoryLevelTreasureC = (count > 0);
                break;
            case ObserverType.StoryLevelTabA:
                this.StoryLevelTabA = (count > 0);
                break;
            case ObserverType.StoryLevelTabB:
                this.StoryLevelTabB = (count > 0);
                break;
            case ObserverType.StoryLevelTabC:
                this.StoryLevelTabC = (count > 0);
                break;
            case ObserverType.StoryLevelIcon:
                this.StoryLevelIcon = (count > 0);
                break;
            case ObserverType.TimeGachaboxIcon:
                this.TimeGachaboxIcon = (count > 0);
                break;
            case ObserverType.EndlessIcon:
                this.EndlessIcon = (count > 0);
                break;
            case ObserverType.EndlessRankIcon:
                this.EndlessRankIcon = (count > 0);
                break;
            case ObserverType.EvolutionIcon:
                this.EvolutionIcon = (count > 0);
                break;
            case ObserverType.RuneIcon:
                this.RuneIcon = (count > 0);
                break;
            case ObserverType.RoleIcon:
                this.RoleIcon = (count > 0);
                break;
            case ObserverType.MechaIcon:
                this.MechaIcon = (count > 0);
                break;
            case ObserverType.MailIcon:
                this.MailIcon = (count > 0);
                break;
            default:
                break;
        }
    }

	#region 节点类

	/// <summary>
	/// Inspector entry for a base node: its category, the observers it feeds, and the items it
	/// currently holds.
	/// </summary>
	[System.Serializable]
	public class RedNodeItem
	{
		public BaseNodeType category;
		public ObserverType[] observerNodes;
		
		/// <summary>
		/// Observers only see changes in its size; AddItem and RemoveItem keep it free of
		/// duplicates.
		/// </summary>
		internal List<object> ownItemList = new List<object>();
		
		public void NotifyObserverNode(int delta)
		{
			// A base node with no observers still tracks its items but lights no red point.
			if(observerNodes == null)
			{
				return;
			}
			
			if(observerNodes.Length < 1)
			{
				return;
			}
			
			foreach (var item in observerNodes) {
				// Calls back into the manager through Instance, since the nested class holds no
				// reference to it.
				RedPointManager.Instance.RefreshObserverNodes(item, delta);
			}
		}
	}

	/// <summary>
	/// Inspector entry for an observer: its type, the observers it forwards to, and its running
	/// count.
	/// </summary>
	[System.Serializable]
	public class RedNodeObserverItem
	{
		public ObserverType observer;
		public ObserverType[] nextNodeItems;
		
		/// <summary>
		/// Sum of every delta received, so two categories feeding the same observer add together.
		/// </summary>
		internal int count = 0;//节点个数
		
		//替代点有变化： 传递消息个数，替代点，自身点个数
		public void NotifyNextNode(int delta)
		{
			if(nextNodeItems == null)
			{
				return;
			}
			
			if(nextNodeItems.Length < 1)
			{
				return;
			}
			
			foreach (var item in nextNodeItems) {
				RedPointManager.Instance.RefreshObserverNodes(item, delta);
			}
		}
	}

	#endregion


	#endregion
}
