/*
 * Holds the game's shared data as a single MonoBehaviour that survives scene loads and is created
 * or found on first access. Init sets default scales on the data source and stores a clone of it
 * as a baseline. Modifiers are kept in a list, and each Refresh restores the baseline and then
 * applies every modifier in the order it was added. The class also keeps a fixed set of unlock
 * task items, keyed by string, that callers register callbacks on and push states into.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Gravity.IxvoVia;

public class GameDataManager : MonoBehaviour {

    private GameDataType.OpenMenuRecord openMenuRecord = new GameDataType.OpenMenuRecord();
    public GameDataType.OpenMenuRecord OpenMenuRecord
    {
        get { return openMenuRecord; }
    }

    public GameDataType.StatisticData statisticData;
    internal string nextSceneName = string.Empty;

    #region 修改数值数据
    /// <summary>
    /// 需要解锁关卡的id名称
    /// </summary>
    public const string EndlessUnlockKey = "EndlessUnlockKey";
    public const string CrushLevelUnlock = "CrushLevelUnlock";

    //全局配置表
    public GameDataSourceModel dataSource;
    public GameTaskModel ladderGroupTaskModel;

    public Dictionary<KPIType, GameTaskModel> taskModelDataDic;

    List<IDataModifier> modifierList;
    GameDataSourceModel clonedDataSource;
    #endregion

    #region 解锁任务items
    private Dictionary<string, GameDataType.UnlockTaskItem> unlockTaskDictionary;
    #endregion

    private static GameDataManager instance;

    /// <summary>
    /// Looks for an existing component in the scene and only creates a new GameObject if none is
    /// found. Init runs only when the static field is first filled here, so a scene instance is not
    /// initialised until GetInstance is called.
    /// </summary>
    public static GameDataManager GetInstance()
    {
        if (instance == null)
        {
            instance = FindObjectOfType(typeof(GameDataManager)) as GameDataManager;
            if (instance == null)
            {
                GameObject gameObject = new GameObject("GameDataManager");
                instance = gameObject.AddComponent<GameDataManager>();
            }
            instance.Init();
        }
        return instance;
    }

    private void Awake()
    {
        DontDestroyOnLoad(this.transform.gameObject);
    }

    private void Init()
    {
        modifierList = new List<IDataModifier>();
        if (dataSource == null)
        {
            dataSource = new GameDataSourceModel();
        }

        // Default scale is set before the snapshot is taken, so each later Refresh resets to the
        // scaled values.
        dataSource.SetDefaultScale();
        SaveData();

        PlayerCharacter.Instance.InitInstance();
        GameStateManager.Instance.CreateInstance();

        statisticData = new GameDataType.StatisticData();

        unlockTaskDictionary = new Dictionary<string, GameDataType.UnlockTaskItem>();
        InitUnlockTakItems();
    }

    private void Cleaner()
    {
        PlayerCharacter.Instance.ClearInstance();

        GameStateManager.Instance.CleanInstance();
    }

    /// <summary>
    /// A modifier that is already in the list is not added twice, but Refresh still runs.
    /// </summary>
    public void AddModifier(IDataModifier modifier)
    {
        if (!modifierList.Contains(modifier))
        {
            modifierList.Add(modifier);
        }
        Refresh();
    }

    public void RemoveModifier(IDataModifier modifier)
    {
        if (modifierList.Contains(modifier))
        {
            modifierList.Remove(modifier);
        }
        Refresh();
    }

    /// <summary>
    /// Unlike AddModifier, this does not refresh, so the change has no effect until Refresh is
    /// called.
    /// </summary>
    public void AddModifierManualRefresh(IDataModifier modifier)
    {
        if (!modifierList.Contains(modifier))
        {
            modifierList.Add(modifier);
        }
    }

    public void RemoveModifierManualRefresh(IDataModifier modifier)
    {
        if (modifierList.Contains(modifier))
        {
            modifierList.Remove(modifier);
        }
    }

    public void Refresh()
    {
        // Restoring the baseline first keeps modifiers from stacking across refreshes. For
        // example, a modifier that doubles a value still gives twice the base value after two
        // Refresh calls, not four times.
        LoadData();
        foreach (var modifier in modifierList)
        {
            modifier.Modify(dataSource);
        }
    }

    private void LoadData()
    {
        // Copies the snapshot taken by SaveData back into dataSource.
        dataSource.CopyClone(clonedDataSource);
    }

    private void SaveData()
    {
        clonedDataSource = dataSource.Clone();
    }

    #region 解锁任务集
    void InitUnlockTakItems()
    {
        unlockTaskDictionary.Add(EndlessUnlockKey, new GameDataType.UnlockTaskItem());
        unlockTaskDictionary.Add(CrushLevelUnlock, new GameDataType.UnlockTaskItem());
    }

    public void RegisterUnlockTaskItem(string key, Action callBack)
    {
        // Keys outside the two added in InitUnlockTakItems are silently ignored.
        if (!unlockTaskDictionary.ContainsKey(key))
        {
            return;
        }
        unlockTaskDictionary[key].AddCallBack(callBack);
    }

    public void UnregisterUnlockTaskItem(string key, Action callBack)
    {
        if (!unlockTaskDictionary.ContainsKey(key))
        {
            return;
        }
        unlockTaskDictionary[key].RemoveCallBack(callBack);
    }

    public void UpdateState()
    {
        foreach (var item in unlockTaskDictionary)
        {
            item.Value.CheckUnlockState();
        }
    }

    /// <summary>
    /// 更新指定任务的状态
    /// </summary>
    /// <param name="key"></param>
    /// <param name="state"></param>
    public void UpdateItemState(string key, GameDataType.UnlockState state)
    {
        // Unknown keys are ignored here as well.
        if (!unlockTaskDictionary.ContainsKey(key))
        {
            return;
        }
        unlockTaskDictionary[key].Update(state);
    }
    #endregion
}
