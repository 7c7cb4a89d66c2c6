/*
 * Tracks in-level tasks (KPI targets), turns their progress into one bar value, and moves to the
 * results scene when the level ends. Start builds up to three GameTaskModel objects through
 * InitStoryModeTask, registers them and this object with BindingManager, and groups them by
 * KPIType in currentTaskModelContainer. Gameplay code reports values through UpdateData,
 * UpdateDataWithMax or AddData, which pass them to every model of that type. A property handler on
 * the third story model, or on the endless ladder model, recomputes TotalProgress. EnterGoalZone
 * picks the success or tutorial path, Update waits successViewDuration in unscaled time, and
 * LoadStatisticLevel picks the scene from the level mode.
 */
#region

using System;
using System.Collections.Generic;
using System.Text;
using Gravity.DataBinding;
using Gravity.IxvoVia;
using OfflineDataFramework;
using UnityEngine;
using Random = UnityEngine.Random;

#endregion

public class TaskViewModel : BindableMonoBehaviour
{
    /// <summary>
    /// Start appends one debug model per KPI config here when enableDebug is set.
    /// </summary>
    public List<GameTaskModel> taskModelList;
    public bool isEndlessLevel;
    public float successViewDuration = 2f;
    public bool enableDebug;

    /// <summary>
    /// The three story-mode tiers. In story levels all three share the level's KPI type and differ
    /// only by target value; in endless mode the first is the shared ladder model and the third
    /// stays null.
    /// </summary>
    public GameTaskModel firstTaskModel;
    public GameTaskModel secondTaskModel;
    public GameTaskModel thirdTaskModel;

    /// <summary>
    /// Task setup used when external data is off: taskID[i] pairs with taskValue[i], and the first
    /// three entries of each are read.
    /// </summary>
    public KPIType[] taskID = new[] {KPIType.GoalZone, KPIType.CollectCoin, KPIType.KillEnemy};
    public float[] taskValue = new[] {1f, 10f, 20f};

    /// <summary>
    /// Keys under which BindingManager exposes this object and the three models to views.
    /// </summary>
    public readonly string ViewModelBindName = "TaskViewModel";
    public readonly string FirstBindName = "FirstTaskModel";
    public readonly string SecondBindName = "SecondTaskModel";
    public readonly string ThirdBindName = "ThirdTaskModel";

    /// <summary>
    /// Maps a KPI type to every active task model that tracks it; UpdateData, UpdateDataWithMax and
    /// AddData route values through it.
    /// </summary>
    private Dictionary<KPIType, List<GameTaskModel>> currentTaskModelContainer;
    /// <summary>
    /// Holds one debug model per KPI type and stays empty unless enableDebug is set.
    /// UpdateStatisticData also hands it to GameDataManager.
    /// </summary>
    private Dictionary<KPIType, GameTaskModel> taskModelDictionary;

    /// <summary>
    /// Seconds of unscaled time since the success view or tutorial end began; reset once
    /// successViewDuration is passed.
    /// </summary>
    private float timer;
    private bool enableSuccessView;
    private bool enableFailView;
    private bool disableTaskView;
    /// <summary>
    /// Set by EnterGoalZone in tutorial mode, so Update runs the same delay without showing the
    /// success view.
    /// </summary>
    private bool enableTutorial;
    private bool taskEnabled;
    private float totalProgress;
    /// <summary>
    /// Copy of GameData.tutorialMode taken in Start. Tasks are not built when it is true, and
    /// OnDestroy uses it to know whether the third-model handler was attached.
    /// </summary>
    private bool ignoreTask;
    private bool enableEndlessTask;

    public bool EnableEndlessTask
    {
        get { return enableEndlessTask; }
        set
        {
            SetProperty(ref enableEndlessTask, value, "EnableEndlessTask");
        }
    }
    
    /// <summary>
    /// Overall bar value from 0 to 1, where each of the three tiers fills about one third (0.33
    /// steps).
    /// </summary>
    public float TotalProgress
    {
        get { return totalProgress; }
        set
        {
            SetProperty(ref totalProgress, value, "TotalProgress");
        }
    }


    public bool TaskEnabled
    {
        get { return taskEnabled; }
        set { SetProperty(ref taskEnabled, value, "TaskEnabled"); }
    }

    public bool DisableTaskView
    {
        get { return disableTaskView; }
        set
        {
            SetProperty(ref disableTaskView, value, "DisableTaskView");
        }
    }

    /// <summary>
    /// 成功后的面板
    /// </summary>
    public bool EnableSuccessView
    {
        get { return enableSuccessView; }
        set
        {
            if (!SetProperty(ref enableSuccessView, value, "EnableSuccessView"))
            {
                return;
            }
        }
    }

    public string TaskIconName
    {
        get { return firstTaskModel.TaskIconName; }
    }

    /// <summary>
    /// 失败后的面板
    /// </summary>
    public bool EnableFailView
    {
        get { return enableFailView; }
        set
        {
            if (!SetProperty(ref enableFailView, value, "EnableFailView"))
            {
                return;
            }

            // Only a real change to true loads the results scene. EnterGoalZone sets this to
            // false, so it does not trigger the load.
            if (value == true)
            {
                LoadStatisticLevel();
            }
        }
    }

    #region SingleTon

    private static TaskViewModel instance;

    /// <summary>
    /// Falls back to a scene search when Awake has not run yet or OnDisable has cleared the
    /// reference.
    /// </summary>
    public static TaskViewModel Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<TaskViewModel>();
            }

            return instance;
        }
    }

    #endregion

    #region Mono Method

    private void Awake()
    {
        instance = this;
    }


    private void OnDisable()
    {
        // Cleared on disable, so a later Instance call searches the scene again instead of
        // returning this object.
        instance = null;
    }

    private void Start()
    {
        var dataSet = GameDataSet.Instance;

        taskModelDictionary = new Dictionary<KPIType, GameTaskModel>();
        currentTaskModelContainer = new Dictionary<KPIType, List<GameTaskModel>>();

        // Debug mode builds a model with target 1 for every configured KPI, so any reported value
        // can be watched apart from the real tasks.
        if (enableDebug)
        {
            if (dataSet.kpiConfigDictionary != null)
            {
                foreach (var element in dataSet.kpiConfigDictionary)
                {
                    GameTaskModel model = new GameTaskModel(element.Value, 1);
                    taskModelDictionary.Add(element.Key, model);
                    model.dataType = element.Key;
                    taskModelList.Add(model);
                }
            }
        }


        ignoreTask = GameData.Instance.tutorialMode;
        // The task view is hidden in tutorials and endless levels; the endless branch of
        // InitStoryModeTask may hide it again.
        DisableTaskView = ignoreTask || isEndlessLevel;
        if (!ignoreTask)
        {
            InitStoryModeTask();
        }

        // Starts at 0.01 rather than the field's default 0, so the setter sees a changed value.
        TotalProgress = 0.01f;

        BindingManager bindingManger = BindingManager.Instance;
        // The view model is registered after InitStoryModeTask has registered the three task
        // models.
        bindingManger.AddSource(this, ViewModelBindName);
    }

    private void OnDestroy()
    {
        BindingManager bm = BindingManager.Instance;
        if (bm != null)
        {
            bm.RemoveSource(firstTaskModel);
            bm.RemoveSource(thirdTaskModel);
            bm.RemoveSource(secondTaskModel);    
        }

        if (bm != null)
        {
            bm.RemoveSource(this);
        }

        // The third-model handler is attached only when tasks were built, so unsubscribing is
        // limited to that case.
        if (ignoreTask == false && thirdTaskModel != null)
        {
            thirdTaskModel.PropertyChanged -= ThirdTaskModelPropertyChanged;
        }

        if (firstTaskModel != null)
        {
            firstTaskModel.PropertyChanged -= LadderTaskModelPropertyChanged;
        }

        currentTaskModelContainer.Clear();

        firstTaskModel = null;
        secondTaskModel = null;
        thirdTaskModel = null;
    }

    private void Update()
    {
        // Runs for the success view and for the tutorial end alike. Unscaled time keeps the
        // countdown going while the time scale is paused; with the default 2 s, the results scene
        // loads on the first frame past 2 s.
        if (EnableSuccessView || enableTutorial)
        {
            timer += Time.unscaledDeltaTime;
            if (timer > successViewDuration)
            {
                timer = 0;
                enableTutorial = false;
                LoadStatisticLevel();
            }
        }
    }

    #endregion


    #region Condition Control

    /// <summary>
    /// Chooses one of three setups. Story levels with external data build three tiers from the
    /// selected level, endless levels reuse the ladder model from GameDataManager, and without
    /// external data the inspector arrays are used. Every KPI type looked up must exist in
    /// kpiConfigDictionary, or the indexer throws.
    /// </summary>
    private void InitStoryModeTask()
    {
        var dataSet = GameDataSet.Instance.kpiConfigDictionary;
        if (GameData.Instance && GameData.Instance.UseExternalData)
        {
            var gameStateManager = GameStateManager.Instance;
            var gameDataManager = GameDataManager.GetInstance();
            if (gameStateManager != null && gameStateManager.SelectedLevelNode != null
                && gameDataManager.statisticData.levelModel == GameLevelModeType.StoryMode)
            {
                var typeA = gameStateManager.SelectedLevelNode.NestLevelData.TargetValueA;
                var typeB = gameStateManager.SelectedLevelNode.NestLevelData.TargetValueB;
                var typeC = gameStateManager.SelectedLevelNode.NestLevelData.TargetValueC;

                var levelData = gameStateManager.SelectedLevelNode.NestLevelData;

                // All three tiers use the level's single KPI type, so AddModelToDictionary puts
                // them in one list and one reported value reaches each of them. Only the targets
                // differ, for example A=10, B=20, C=30.
                this.firstTaskModel = new GameTaskModel(dataSet[gameStateManager.SelectedLevelNode.NestKPIConfig.Type],
                    gameStateManager.SelectedLevelNode.NestLevelData.TargetValueA);
                firstTaskModel.dataType = gameStateManager.SelectedLevelNode.NestKPIConfig.Type;
                firstTaskModel.UpdateDescIconName(levelData.TaskTypeDescription, levelData.TaskTypeIconName);
                firstTaskModel.UpdateTargetValue(typeA);


                this.secondTaskModel = new GameTaskModel(dataSet[gameStateManager.SelectedLevelNode.NestKPIConfig.Type],
                    gameStateManager.SelectedLevelNode.NestLevelData.TargetValueB);
                secondTaskModel.dataType = gameStateManager.SelectedLevelNode.NestKPIConfig.Type;
                secondTaskModel.UpdateDescIconName(levelData.TaskTypeDescription, levelData.TaskTypeIconName);
                secondTaskModel.UpdateTargetValue(typeB);

                this.thirdTaskModel = new GameTaskModel(dataSet[gameStateManager.SelectedLevelNode.NestKPIConfig.Type],
                    gameStateManager.SelectedLevelNode.NestLevelData.TargetValueC);
                thirdTaskModel.dataType = gameStateManager.SelectedLevelNode.NestKPIConfig.Type;
                thirdTaskModel.UpdateDescIconName(levelData.TaskTypeDescription, levelData.TaskTypeDescription);
                thirdTaskModel.UpdateTargetValue(typeC);
                // Fixed rewards are attached to the first tier's rewards list.
                if (gameStateManager.SelectedLevelNode.NestLevelData.FixedRewards != null)
                {
                    foreach (var element in gameStateManager.SelectedLevelNode.NestLevelData.FixedRewards)
                    {
                        firstTaskModel.RewardsList.Add(new RewardItemModel(element));
                    }
                }

                // Only the third tier listens. It is last in its type's list, so the update loops
                // reach it after the first two have taken the same value.
                thirdTaskModel.PropertyChanged += ThirdTaskModelPropertyChanged;
            }
            else if (gameDataManager.ladderGroupTaskModel != null && 
                     gameDataManager.statisticData.levelModel == GameLevelModeType.EndlessMode)
            {
                // Endless mode drives TotalProgress from the ladder model alone; secondTaskModel
                // is an empty model and thirdTaskModel stays null.
                EnableEndlessTask = true;
                DisableTaskView = true;
                firstTaskModel = new GameTaskModel();
                secondTaskModel = new GameTaskModel();
                firstTaskModel = GameDataManager.GetInstance().ladderGroupTaskModel;
                firstTaskModel.PropertyChanged += LadderTaskModelPropertyChanged;
            }
        }
        else if (taskID.Length >= 3)
        {
            GameDataSet.Instance.Init();
            GameDataSet.Instance.Init();
            dataSet = GameDataSet.Instance.kpiConfigDictionary;

            // Here the three tiers may track different KPI types, and each keeps its own entry in
            // currentTaskModelContainer.
            firstTaskModel = new GameTaskModel(dataSet[taskID[0]], taskValue[0]);
            firstTaskModel.dataType = taskID[0];

            secondTaskModel = new GameTaskModel(dataSet[taskID[1]], taskValue[1]);
            secondTaskModel.dataType = taskID[1];

            thirdTaskModel = new GameTaskModel(dataSet[taskID[2]], taskValue[2]);
            thirdTaskModel.dataType = taskID[2];
            thirdTaskModel.PropertyChanged += ThirdTaskModelPropertyChanged;
        }

        BindingManager bindingManger = BindingManager.Instance;
        bindingManger.AddSource(firstTaskModel, FirstBindName);
        bindingManger.AddSource(secondTaskModel, SecondBindName);
        bindingManger.AddSource(thirdTaskModel, ThirdBindName);

        AddModelToDictionary(firstTaskModel);
        AddModelToDictionary(secondTaskModel);
        // thirdTaskModel is null in endless mode, so it is grouped only when present.
        if (thirdTaskModel != null)
        {
            AddModelToDictionary(thirdTaskModel);
        }
    }

    /// <summary>
    /// Endless bar: the ladder model's done progress over its maximum, clamped to 0..1; for
    /// example, 30 of 120 gives 0.25.
    /// </summary>
    private void LadderTaskModelPropertyChanged(object arg1, string arg2)
    {
        if (arg2 == "CurrentDoneProgress")
        {
            TotalProgress = Mathf.Clamp01(firstTaskModel.CurrentDoneProgress / firstTaskModel.MaxProgress);
        }
    }

    /// <summary>
    /// Turns three tier targets into one bar, where each unfinished tier fills its third from the
    /// previous tier's target up to its own. For non-TimeTicks targets 10/20/30: first at 5 gives
    /// 5/10*0.33 = 0.165; once first is done, second at 15 gives (15-10)/10*0.33+0.33 = 0.495; once
    /// second is done, third at 25 gives (25-20)/10*0.33+0.67 = 0.835. The MaxProgress &gt; 0 check
    /// keeps the first division from dividing by zero.
    /// </summary>
    private void ThirdTaskModelPropertyChanged(object arg1, string arg2)
    {
        if (arg2 == "CurrentDoneProgress" && firstTaskModel.MaxProgress > 0)
        {
            // TimeTicks tiers measure the first model's value against the later tiers' targets,
            // and each scale is the earlier target minus the later one. The bar stays at 0 until
            // the first tier is done.
            if (firstTaskModel.dataType == KPIType.TimeTicks)
            {
                if (firstTaskModel.IsDone == false)
                {
                    TotalProgress = 0;
                }
                else if (secondTaskModel.IsDone == false)
                {
                    float scale = firstTaskModel.MaxProgress - secondTaskModel.MaxProgress;
                    TotalProgress = 0.67f - Mathf.Clamp01((firstTaskModel.CurrentDoneProgress - secondTaskModel.MaxProgress) / scale) * 0.33f;
                }
                else if(thirdTaskModel.IsDone == false)
                {
                    float scale = secondTaskModel.MaxProgress - thirdTaskModel.MaxProgress;
                    TotalProgress = 1 -  Mathf.Clamp01((firstTaskModel.CurrentDoneProgress - thirdTaskModel.MaxProgress) / scale * 0.33f);
                }
                else if(thirdTaskModel.IsDone == true)
                {
                    TotalProgress = 1f;
                }
            }
            else
            {
                if (firstTaskModel.IsDone == false)
                {
                    TotalProgress = Mathf.Clamp01(firstTaskModel.CurrentDoneProgress / firstTaskModel.MaxProgress) * 0.33f;
                }
                else if (secondTaskModel.IsDone == false)
                {
                    float scale = secondTaskModel.MaxProgress - firstTaskModel.MaxProgress;
                    TotalProgress = Mathf.Clamp01((secondTaskModel.CurrentDoneProgress - firstTaskModel.MaxProgress) / scale) * 0.33f + 0.33f;
                }
                else
                {
                    float scale = thirdTaskModel.MaxProgress - secondTaskModel.MaxProgress;
                    TotalProgress = Mathf.Clamp01((thirdTaskModel.CurrentDoneProgress - secondTaskModel.MaxProgress) / scale * 0.33f + 0.67f);
                }
            }
        }
    }

    #endregion

    /// <summary>
    /// True when any current task tracks the KPI type; debug models are not counted.
    /// </summary>
    public bool CheckContainsTask(KPIType type)
    {
        return currentTaskModelContainer.ContainsKey(type);
    }

    /// <summary>
    /// Sets the value on every task of the type through DataUpdateNotify with false; types with no
    /// task are ignored.
    /// </summary>
    public void UpdateData(float data, KPIType dataType)
    {
        GameTaskModel model = null;
        if (enableDebug && taskModelDictionary.TryGetValue(dataType, out model))
        {
            model.DataUpdateNotify(data, false);
        }

        List<GameTaskModel> subModel;
        if (currentTaskModelContainer.TryGetValue(dataType, out subModel))
        {
            for (int i = 0; i < subModel.Count; i++)
            {
                subModel[i].DataUpdateNotify(data, false);
            }
        }
    }

    /// <summary>
    /// Same routing as UpdateData, but passes true to DataUpdateNotify.
    /// </summary>
    public void UpdateDataWithMax(float data, KPIType dataType)
    {
        GameTaskModel model = null;
        if (enableDebug && taskModelDictionary.TryGetValue(dataType, out model))
        {
            model.DataUpdateNotify(data, true);
        }

        List<GameTaskModel> subModel;
        if (currentTaskModelContainer.TryGetValue(dataType, out subModel))
        {
            for (int i = 0; i < subModel.Count; i++)
            {
                subModel[i].DataUpdateNotify(data, true);
            }
        }
    }

    /// <summary>
    /// Adds to the value of every task of the type, and also feeds the debug model when enabled.
    /// </summary>
    public void AddData(float data, KPIType dataType)
    {
        GameTaskModel model = null;
        if (enableDebug && taskModelDictionary.TryGetValue(dataType, out model))
        {
            model.DataAddNotify(data);
        }

        // Each KillEnemy report counts as one kill for the power-up creator whatever the data
        // value, so AddData(3, KillEnemy) still adds 1.
        if (dataType == KPIType.KillEnemy)
        {
            PowerUpItemCreator.Instance.AddConditionNumber(1, PowerUpItemCreator.ConditionType.KillEnemy, false);
        }

        List<GameTaskModel> subModel;
        if (currentTaskModelContainer.TryGetValue(dataType, out subModel))
        {
            for (int i = 0; i < subModel.Count; i++)
            {
                subModel[i].DataAddNotify(data);
            }
        }
    }

    /// <summary>
    /// Called when the level goal is reached. In story mode the level counts as a success only if
    /// the first tier is done, and the fail view is switched off at the end in every case.
    /// </summary>
    public void EnterGoalZone()
    {
        InGameStatistic.InGameStatitic();
        var dataManager = GameDataManager.GetInstance();
        if (dataManager && dataManager.statisticData.levelModel == GameLevelModeType.StoryMode)
        {
            if (firstTaskModel.IsDone)
            {
                dataManager.statisticData.isSuccess = true;
            }
            else
            {
                dataManager.statisticData.isSuccess = false;
            }
        }

        // Outside tutorials the success view starts Update's delay; in tutorials only the
        // enableTutorial flag does.
        if (GameData.Instance.tutorialMode == false)
        {
            EnableSuccessView = true;
            // TaskEnabled is raised only when the third tier carries rewards.
            if (thirdTaskModel != null && thirdTaskModel.RewardsList != null && thirdTaskModel.RewardsList.Count > 0)
            {
                TaskEnabled = true;
            }
        }
        else
        {
            EnableSuccessView = false;
            enableTutorial = true;
        }
        EnableFailView = false;
    }

    /// <summary>
    /// Writes the results for the statistics scene. In story mode the star count is the number of
    /// finished tiers (0 to 3), and progress is the current bar value.
    /// </summary>
    public void UpdateStatisticData()
    {
        var dataManager = GameDataManager.GetInstance();
        if (dataManager != null && dataManager.statisticData.levelModel == GameLevelModeType.StoryMode)
        {
            bool isScueess = true;
            int counter = 0;
            if (isScueess == true)
            {
                if (firstTaskModel.IsDone)
                {
                    ++counter;
                }

                if (secondTaskModel.IsDone)
                {
                    ++counter;
                }

                if (thirdTaskModel.IsDone)
                {
                    ++counter;
                }
            }
            else
            {
                dataManager.statisticData.score = 0;
                dataManager.statisticData.coinCount = 0;
                dataManager.statisticData.exprienceCount = 0;
            }
            dataManager.statisticData.starLevel = counter;
            dataManager.statisticData.progress = totalProgress;
        }
        // The cast truncates, so 7.9 becomes 7.
        dataManager.statisticData.taskValueCount = (int)firstTaskModel.CurrentDoneProgress;
        // Shares the dictionary itself, which holds models only in debug mode.
        dataManager.taskModelDataDic = taskModelDictionary;
    }

    /// <summary>
    /// Scales every tier target by the same factor, so targets 10/20/30 with scale 1.5 become
    /// 15/30/45 and the tier spacing used by TotalProgress stays in proportion. All three models
    /// must exist.
    /// </summary>
    public void ResetTaskModelDifficulty(float scale)
    {
        firstTaskModel.MaxProgress *= scale;
        secondTaskModel.MaxProgress *= scale;
        thirdTaskModel.MaxProgress *= scale;
    }

    /// <summary>
    /// Appends to the type's list, so models keep the order in which they were added, and a second
    /// model of the same type sits beside the first rather than replacing it.
    /// </summary>
    public void AddModelToDictionary(GameTaskModel model)
    {
        if (currentTaskModelContainer.ContainsKey(model.dataType))
        {
            currentTaskModelContainer[model.dataType].Add(model);
        }
        else
        {
            currentTaskModelContainer.Add(model.dataType, new List<GameTaskModel>() {model});
        }
    }


    /// <summary>
    /// Returns the level to NormalState before any scene load, even when GameDataManager is
    /// missing. Modes other than endless, story and tutorial load no scene.
    /// </summary>
    public void LoadStatisticLevel()
    {
        LevelStateMachine.GetInstance().ChangeState("NormalState");
        var dataManager = GameDataManager.GetInstance();
        if (dataManager == null)
        {
            return;
        }
        if (dataManager.statisticData.levelModel == GameLevelModeType.EndlessMode)
        {
            SceneLoaderManager.LoadScene("EndlessStatistic");
        }
        else if (dataManager.statisticData.levelModel == GameLevelModeType.StoryMode)
        {
            SceneLoaderManager.LoadScene("Statistic");
        }
        else if (dataManager.statisticData.levelModel == GameLevelModeType.TutorialModel)
        {
            SceneLoaderManager.LoadScene("MainMenu");
        }
    }


    /// <summary>
    /// Prints each KPIType name with its position in Enum.GetNames, which orders names by
    /// underlying value. The printed number is that position, not the enum's own value.
    /// </summary>
    private static void OutputTypeField()
    {
        StringBuilder builder = new StringBuilder();
        int enumCounter = 0;

        foreach (var value in Enum.GetNames(typeof(KPIType)))
        {
            builder.AppendLine(string.Format("{0}={1},", value, enumCounter));
            ++enumCounter;
        }
        Console.Write(builder.ToString());
    }
}
