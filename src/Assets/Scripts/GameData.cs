/*
 * Holds the state of one run as a bindable singleton: score, gold, distance, hints, treasure and
 * dog food. Awake clones the data source from GameDataManager outside tutorial mode, and Start
 * registers this object and that data source with BindingManager. Start also snapshots the data
 * source, so Refresh can rebuild it from that base with every active modifier. Each LateUpdate
 * advances the one-shot ad countdown and the hint timers, then feeds the player's new movement
 * into Distance. The Distance setter raises speed, enemy and distance hints and turns distance
 * into score. The static Calculate helpers scale raw values by the current multipliers through the
 * static instance.
 */
using Gravity.DataBinding;
using Gravity.IxvoVia;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class GameData : BindableMonoBehaviour
{


    //! The position that displayed near the center of UI.
    public static Vector3 centerPosition;

    #region Members

    /// <summary>
    /// Seconds of scaled time before UpdateAds makes its single attempt to show an ad; Start copies
    /// it into adsTimer.
    /// </summary>
    public float enterLevelAdsTime = 20;

    /// <summary>
    /// A distance hint is raised each time distance crosses a multiple of this span, for example
    /// moving from 79 to 81 with a span of 40.
    /// </summary>
    public int hintDistanceSpan = 40;

    /// <summary>
    /// Seconds the shared distanceHintTimer may run before LateUpdate clears every hint flag at
    /// once.
    /// </summary>
    public float distanceHintDuration = 10f;

    [SerializeField]
    private double score = 0f;

    [SerializeField]
    private double goldNumber = 0f;

    /// <summary>
    /// Enemy growth level, equal to distance / enemyGrowthDistance clamped to the range
    /// 0..maxEnemyGrowth and stored by the Distance setter.
    /// </summary>
    private float enemyGrowth = 0;

    /// <summary>
    /// Countdown in seconds toward the one ad attempt; it starts at enterLevelAdsTime.
    /// </summary>
    private float adsTimer;

    //! True if player has watch annoucement.
    private bool adsViewed;

    /// <summary>
    /// Number of packages collected in this run, checked against maxPackageCount.
    /// </summary>
    private int currentPackageCount = 0;

    public int maxPackageCount = 1;
    public int maxEnemyGrowth = 9;

    private float speedUpValue;

    private bool enableEnemyHint = false;

    private bool enableDistanceHint = false;

    private bool enableTreasureHint = false;

    private int viewDistance = 0;


    [SerializeField]
    private bool useExternalData;
    //! True when enter the tutorial mode.
    public bool tutorialMode;

    [SerializeField]
    private int treasureCount = 0;

    private int dogFoodCount = 0;

    #region Hint

    private bool enableTreasureIcon;
    public int enemyGrowthDistance = 1000;
    public int speedUpDistance = 5000;
    public float speedUpRatio = 0.2f;
    /// <summary>
    /// The Distance setter rejects any increase smaller than this span.
    /// </summary>
    public int distanceUpdateSpan = 10;

    [SerializeField]
    private int distance = 0;

    /// <summary>
    /// Distance-derived score already added to Score; only the change in this value is added, so
    /// distance is never counted twice.
    /// </summary>
    private int distanceScore = 0;

    [SerializeField]
    private bool enableSpeedHint = false;

    private float exp = 0;

    public float infoHintDuration = 3f;
    private float runTime = 0;

    private bool enableGameHint = false;


    /// <summary>
    /// Accumulates unscaled time, so it keeps counting while timeScale is 0 during an ad.
    /// </summary>
    private float enterGameTicks;


    private long diamondCount;
    #endregion

    private bool enableGeneralHint = false;

    public float EnemyGrowth
    {
        get { return enemyGrowth; }
    }

    public bool EnableGeneralHint
    {
        get { return enableGeneralHint; }
        // The shared hint timer restarts only when the flag actually changes, so setting the same
        // value again does not extend the hint.
        set
        {
            if(SetProperty(ref enableGeneralHint,value,"EnableGeneralHint"))
            distanceHintTimer = 0f;
        }
    }

    /// <summary>
    /// True unless tutorialMode is on; Awake uses this to decide whether to clone the data source
    /// from GameDataManager.
    /// </summary>
    public bool UseExternalData
    {
        get
        {
            try
            {
            }
            catch (Exception)
            {
                return false;
            }
            return !tutorialMode;
        }
    }

    public long DiamondCount
    {
        get { return this.diamondCount; }
        set { SetProperty(ref diamondCount, value, "DiamondCount"); }
    }

    public int DogFoodCount
    {
        get
        {
            return this.dogFoodCount;
        }
        set
        {

            // The DogFoodScale event fires only when the count actually changes.
            if (SetProperty(ref dogFoodCount, value, "DogFoodCount"))
                DogFoodScale.Invoke(true);
        }
    }

    public bool EnableTreasureIcon
    {
        get
        {
            return this.enableTreasureIcon;
        }
        set
        {

            SetProperty(ref enableTreasureIcon, value, "EnableTreasureIcon");
        }
    }

    public int TreasureCount
    {
        get
        {
            return this.treasureCount;
        }
        set
        {
            SetProperty(ref treasureCount, value, "TreasureCount");
        }
    }

    #region Event

    private BooleanEvent goldViewScale = new BooleanEvent();
    public BooleanEvent GoldViewScale
    {
        get
        {
            return goldViewScale;
        }
        set
        {
            this.SetProperty<BooleanEvent>(ref goldViewScale, value, "GoldViewScale");
        }
    }

    private BooleanEvent dogFoodScale = new BooleanEvent();
    public BooleanEvent DogFoodScale
    {
        get
        {
            return dogFoodScale;
        }
        set
        {
            this.SetProperty<BooleanEvent>(ref dogFoodScale, value, "DogFoodScale");
        }
    }

    #endregion

    /// <summary>
    /// Running game time.
    /// Unit: Minute
    /// </summary>
    public float RunTime
    {
        get
        {
            return runTime;
        }
        // Minutes of play; LateUpdate adds one each time more than 60 seconds of Time.time pass.
        set
        {
            if (runTime == value) return;
            runTime = value;
        }
    }

    public bool EnableDistanceHint
    {
        get
        {
            return enableDistanceHint;
        }
        set
        {   
            // This hint is ignored outside endless levels, but it is still set when no
            // LevelManager instance exists.
            if (LevelManager.Instance && LevelManager.Instance.levelType != LevelType.EndlessLevel) return;
            SetProperty(ref enableDistanceHint, value,"EnableDistanceHint");
        }
    }
    public bool EnableEnemyHint
    {
        get
        {
            return enableEnemyHint;
        }
        set
        {
            if (LevelManager.Instance && LevelManager.Instance.levelType != LevelType.EndlessLevel) return;
            SetProperty(ref enableEnemyHint, value,"EnableEnemyHint");
        }
    }

    public bool EnableTreasureHint
    {
        get
        {
            return enableTreasureHint;
        }
        set
        {
            // Turning the treasure hint on or off restarts the timer shared by all hints.
            if (SetProperty(ref enableTreasureHint, value, "EnableTreasureHint"))
                distanceHintTimer = 0.0f;
        }
    }

    public double Score
    {
        get
        {
            return score;
        }
        set
        {
            // The setter has no equality check, so every assignment rewrites the score text and
            // reports to TaskViewModel. Convert.ToInt64 rounds before "#,0" groups the digits, so
            // 12345.6 is shown as 12,346.
            score = value;            
            {
                GameGUIInstance instance = GameGUIInstance.Instance;
                if (instance && instance.scoreText)
                {
                    instance.scoreText.text = Convert.ToInt64(this.score).ToString("#,0");
                }
            }

            if (TaskViewModel.Instance)
                TaskViewModel.Instance.UpdateData(Convert.ToSingle(score), KPIType.Score);


        }
    }

    private bool enterAdsWithPause;
    public GameDataSourceModel dataSource;

    //! Clone the value of the specify type on every modifier.
    private List<IDataModifier> modifierList;

    /// <summary>
    /// Snapshot taken by SaveData in Start; Refresh restores dataSource from it before the
    /// modifiers run.
    /// </summary>
    private GameDataSourceModel clonedDataSource;


    /// <summary>
    /// 金币
    /// </summary>
    public double GoldNumber
    {
        get
        {
            return goldNumber;
        }
        set
        {
            // An unchanged value returns early. Otherwise the coin text is updated, GoldViewScale
            // fires and the coin KPI is reported.
            if (goldNumber == value) return;
            goldNumber = value;

            {
                GameGUIInstance instance = GameGUIInstance.Instance;
                if (instance && instance.coinText != null)                
                    instance.coinText.text = Convert.ToInt64(goldNumber).ToString( "#,0");                
            }
            GoldViewScale.Invoke(true);            
            if (TaskViewModel.Instance)
                TaskViewModel.Instance.UpdateData(Convert.ToSingle(goldNumber), KPIType.Coin);
        }
    }

    public int ViewDistance
    {
        get
        {
            return viewDistance;
        }
        set
        {
            SetProperty(ref viewDistance, value, "ViewDistance");
        }
    }

    public float Exp
    {
        get
        {
            return exp;
        }
        set
        {
            if (exp != value)
            {
                exp = value;
            }
        }
    }

    public int Distance
    {
        get
        {
            return distance;
        }
        set
        {
            // While a boss enemy exists in an endless level, distance is frozen. Because
            // lastPlayerPosition is not updated then, the skipped movement is added later in one
            // step.
            if (BossBattleController.Instance.enemy != null && LevelManager.Instance.levelType == LevelType.EndlessLevel) return;           

            // LateUpdate assigns distance plus the player's movement since lastPlayerPosition, so
            // a rejected step keeps accumulating. With a span of 10 and 3 units per frame, the
            // first three frames are refused, and the fourth adds 12 at once.
            if (value - distance < distanceUpdateSpan) return;
            int lastDistance = distance;
            distance = value;

            // Integer division detects a crossed multiple of speedUpDistance; with 5000, moving
            // from 4995 to 5005 gives 0 against 1, which triggers one speed-up.
            if (distance / speedUpDistance != lastDistance / speedUpDistance)
            {
                EnableSpeedHint = true;
                distanceHintTimer = 0f;
                PlayerController.Instance.SpeedUpByDistance(speedUpRatio);
            }


            // For example, 2500 / 1000 gives level 2. While a speed hint is showing, enemyGrowth
            // is not updated, so the enemy hint fires on a later update instead.
            var growth = Mathf.Clamp(distance / enemyGrowthDistance, 0, maxEnemyGrowth);
            if (growth != enemyGrowth && !EnableSpeedHint)
            {                
                EnableSpeedHint = false;
                // The EnableEnemyHint setter may refuse this outside endless levels, while the
                // timer reset and the stored growth level still apply.
                EnableEnemyHint = true;
                distanceHintTimer = 0f;
                enemyGrowth = growth;
            }

            // The distance hint yields to speed and enemy hints, so only one hint kind starts from
            // a single distance update.
            if (distance / hintDistanceSpan != lastDistance / hintDistanceSpan && !EnableSpeedHint && !EnableEnemyHint)            
            {                
                distanceHintTimer = 0f;
                EnableDistanceHint = true;
                ViewDistance = distance;
            }
            if (TaskViewModel.Instance)
                TaskViewModel.Instance.UpdateData(distance, KPIType.Distance);

            // Re-baselines on the player's current distance, so the next LateUpdate adds only
            // movement made after this update.
            lastPlayerPosition = PlayerController.Instance ? PlayerController.Instance.Distance : 0;
            // For example, a distance of 120 with a DistanceScoreScale of 0.5 sets DistanceScore
            // to 60, and its setter adds the change to Score.
            DistanceScore = Mathf.RoundToInt(distance * dataSource.DistanceScoreScale);
        }
    }
    public int DistanceScore
    {
        get
        {
            return distanceScore;
        }
        set
        {
            if(distanceScore == value)
            {
                return;
            }
            // The change is scaled by the score multipliers. Going from 60 to 70 with ScoreScale
            // 1.2 and StatisticExtraScoreScale 0.3 adds 15 to Score.
            Score += CalculateFloatScore(value - distanceScore);
            distanceScore = value;
        }
    }
    public bool EnableSpeedHint
    {
        get
        {
            return enableSpeedHint;
        }
        set
        {                 
            SetProperty(ref enableSpeedHint, value,"EnableSpeedHint"); 
        }
    }
    public bool EnableGameHint
    {
        get
        {
            return enableGameHint;
        }
        set
        {
            SetProperty(ref enableGameHint, value,"EnableGameHint");
        }
    }

    internal event Action OnDataInitialized;
    #endregion

    #region Singleton

    static GameData instance;
    public static GameData Instance
    {
        get
        {
            // Uses Unity's null check, so a destroyed or cleared instance triggers a new scene
            // search.
            if (!instance)
            {
                instance = FindObjectOfType<GameData>();
            }
            return instance;
        }
    }

    #endregion
    public readonly string BindName = "GameDataModel";
    private float lastPlayerPosition;

    #region Mono

    private float distanceHintTimer;
    private float coinCreateTimer;
    private float lastRunTimeRef;
    private float infoHintTimer;

    private void Awake()
    {
        if (UseExternalData)
        {
            // A fresh model is filled from the GameDataManager copy, so changes during the run do
            // not write back to that source.
            dataSource = new GameDataSourceModel();
            dataSource.inGamePlay = true;
            dataSource.CopyClone(GameDataManager.GetInstance().dataSource);
            // The first endless play grants one treasure and shows its icon, and the saved
            // tutorial state stops it from happening again.
            if (LevelManager.Instance.levelType == LevelType.EndlessLevel && !TutorialGuideManagerIxvoVia.Instance.CheckConditionStageStateComplete(ConditionTutorialStage.FirstPlayEndless))
            {
                TreasureCount ++;
                EnableTreasureIcon = true;
                TutorialGuideManagerIxvoVia.Instance.SaveConditonTutorialState(ConditionTutorialStage.FirstPlayEndless);
            }
            
        }        
        instance = this;
        // Resets the time scale when the scene loads.
        Time.timeScale = 1.0f;
    }
    

    private void Start()
    {
        BindingManager manager = BindingManager.Instance;

        // Both this object and the cloned data source are registered for binding, and OnDestroy
        // removes both of them.
        manager.AddSource(this, BindName);
        manager.AddSource(dataSource,dataSource.BindName);

        lastPlayerPosition = PlayerController.Instance ? (int)PlayerController.Instance.Distance : 0;

        modifierList = new List<IDataModifier>();
        // The snapshot is taken here, before any modifier is added, so Refresh always restores
        // these base values.
        SaveData();        
        lastRunTimeRef = Time.time;

        if (OnDataInitialized != null)
        {
            OnDataInitialized();
        }


        if (ChunkManager.Instance && ChunkManager.Instance.levelType == ChunkManager.LevelType.Endless)
        {
            // In endless mode this stores the speed-up step as a fraction of the player's base
            // move speed.
            speedUpValue = PlayerController.Instance.moveConfig.moveSpeed * speedUpRatio;
        }

        AdvertisementViewModel.Instance.EnableFreeMagnet = true;
        adsTimer = enterLevelAdsTime;

        // Unsubscribed in OnDestroy, so the ad-reply handler does not outlive this object.
        ClientService.Instance.ReplyViewAdEvent += Instance_ReplyViewAdEvent;
    }

    private void Instance_ReplyViewAdEvent(ViewAdResult result, ViewAdReplyMessage message)
    {
        // Undoes the "AD" time-scale pause that UpdateAds sets when the MainMenuWait ad reply
        // arrives.
        if (message.Category == AdCategory.MainMenuWait)
            TimeController.GetInstance().SetTimeScale("AD", 1f);
    }

    private void OnDestroy()
    {
        ClientService.Instance.ReplyViewAdEvent -= Instance_ReplyViewAdEvent;
        BindingManager manager = BindingManager.Instance;
        if(manager != null)
        {
            manager.RemoveSource(this);
            manager.RemoveSource(dataSource);
        }

        modifierList = null;
    }

    private void OnDisable()
    {
        // Clearing the cached instance makes the Instance getter search the scene again instead of
        // returning a disabled object.
        instance = null;
    }

    private void LateUpdate()
    {        
        UpdateAds();
        UpdateInfoHintTimer();
        enterGameTicks += Time.unscaledDeltaTime;
        // A single timer covers all five hint flags, so any setter that resets it extends the
        // display window for every hint currently on.
        if (EnableDistanceHint || EnableSpeedHint || EnableEnemyHint || EnableTreasureHint || EnableGeneralHint)
        {
            distanceHintTimer += Time.deltaTime;
            if (distanceHintTimer > distanceHintDuration)
            {

                // The speed hint takes precedence, so at most one endless tutorial trigger fires
                // when the window expires.
                if (EnableSpeedHint)
                {
                    if (LevelManager.Instance && LevelManager.Instance.levelType == LevelType.EndlessLevel)
                        TutorialManager.Instance.SetEndlessTutorial(TutorialManager.TutorialTrigger.SpeedUpHint);
                }
                else
                    if (EnableEnemyHint)
                    if (LevelManager.Instance && LevelManager.Instance.levelType == LevelType.EndlessLevel)
                        TutorialManager.Instance.SetEndlessTutorial(TutorialManager.TutorialTrigger.EnemyGrowthHint);

                // Every hint is cleared together once the shared window ends.
                EnableDistanceHint = false;
                EnableSpeedHint = false;
                EnableEnemyHint = false;
                EnableTreasureHint = false;
                EnableGeneralHint = false;



            }
        }
        // Only the movement since lastPlayerPosition is added, and the Distance setter decides
        // whether to accept it.
        Distance += PlayerController.Instance ? (int)(PlayerController.Instance.Distance - lastPlayerPosition) : 0;

        // Because Time.time is scaled, paused time does not count toward RunTime.
        if (Time.time - lastRunTimeRef> 60)
        {
            lastRunTimeRef = Time.time;
            RunTime++;
        }
    }
    #endregion

    #region Package

    /// <summary>
    /// True while fewer than maxPackageCount packages have been collected, so with the default of
    /// 1, only one package is valid per run.
    /// </summary>
    public bool CheckPackageValid()
    {
        return currentPackageCount < maxPackageCount;
    }

    public void CollectPackage()
    {
        currentPackageCount++;
    }

    #endregion

    #region Animation
    
    /// <summary>
    /// Must be called every frame to work. It adds creatCoinNumber gold each time createCoinTime
    /// seconds pass; with 2 seconds and 5 coins that is about 5 gold every 2 seconds, and any
    /// overshoot is dropped when the timer resets to 0.
    /// </summary>
    public void UpdateCoinCreateAction()
    {
        if (dataSource.creatCoinNumber == 0)
        {
            return;
        }
        coinCreateTimer += Time.deltaTime;
        if (coinCreateTimer > dataSource.createCoinTime)
        {
            coinCreateTimer = 0f;
            GoldNumber += dataSource.creatCoinNumber;
        }
    }

    #endregion

    #region Analytics

    /// <summary>
    /// Copies the run totals into GameDataManager.statisticData. Score and gold are rounded to
    /// whole numbers there and reported again to the task KPIs.
    /// </summary>
    public void UpdateStatisticData()
    {
        GameDataManager manager = GameDataManager.GetInstance();
        TaskViewModel taskModel = TaskViewModel.Instance;
        if (manager)
        {
            manager.statisticData.diamondCount = DiamondCount;
            manager.statisticData.dogFoodCount = DogFoodCount;
            manager.statisticData.score = Convert.ToInt64(Score);
            manager.statisticData.coinCount = Convert.ToInt64(GoldNumber);
            if (taskModel)
            {
                taskModel.UpdateData(manager.statisticData.score, KPIType.Score);
                taskModel.UpdateData(manager.statisticData.coinCount, KPIType.Coin);
            }
            manager.statisticData.exprienceCount = Mathf.RoundToInt(Exp);
            manager.statisticData.treasureBoxCount = treasureCount;
            // The stored scales are the sums that the Calculate helpers use as multipliers.
            manager.statisticData.coinScale = dataSource.CoinScale + dataSource.StatisticExtraCoinScale;
            manager.statisticData.scoreScale = dataSource.ScoreScale + dataSource.StatisticExtraScoreScale;
        }
    }

    #endregion
    #region Helper
    /// <summary>
    /// A duplicate is not added again, but Refresh still runs, so the data source is rebuilt on
    /// every call.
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
    /// Update the calculation of all parameters.
    /// </summary>
    public void Refresh()
    {
        // Restoring the snapshot first means each modifier starts from the base values. Repeated
        // refreshes therefore do not stack the same modifier, and modifiers run in the order they
        // were added.
        LoadData();
        foreach (var item in modifierList)
        {
            item.Modify(dataSource);
        }
    }

    /// <summary>
    /// Multiplies by ScoreScale plus StatisticExtraScoreScale through the static instance, for
    /// example 10 * (1.2 + 0.3) = 15; the integer variants round that product with
    /// Mathf.RoundToInt.
    /// </summary>
    public static float CalculateFloatScore(float score)
    {
        return score * (instance.dataSource.GetFloatParameter(ModifyDataType.ScoreScale) + instance.dataSource.GetFloatParameter(ModifyDataType.StatisticExtraScoreScale));
    }

    public static int CalculateIntegerScore(float score)
    {
        return Mathf.RoundToInt(score * (instance.dataSource.GetFloatParameter(ModifyDataType.ScoreScale) + instance.dataSource.GetFloatParameter(ModifyDataType.StatisticExtraScoreScale)));
    }

    public static float CalculateFloatScore(int score)
    {
        return  score * (instance.dataSource.GetFloatParameter(ModifyDataType.ScoreScale) + instance.dataSource.GetFloatParameter(ModifyDataType.StatisticExtraScoreScale));
    }

    public static int CalculateIntegerScore(int score)
    {
        return Mathf.RoundToInt(score * (instance.dataSource.GetFloatParameter(ModifyDataType.ScoreScale) + instance.dataSource.GetFloatParameter(ModifyDataType.StatisticExtraScoreScale)));
    }

    /// <summary>
    /// Works like the score helpers but uses CoinScale plus StatisticExtraCoinScale, so 8 gold with
    /// scales 1.0 and 0.25 gives 10.
    /// </summary>
    public static float CalculateFloatGold(float gold)
    {
        return gold * (instance.dataSource.GetFloatParameter(ModifyDataType.CoinScale) + instance.dataSource.GetFloatParameter(ModifyDataType.StatisticExtraCoinScale));
    }

    public static int CalculateIntegerGold(float gold)
    {
        return Mathf.RoundToInt(gold * (instance.dataSource.GetFloatParameter(ModifyDataType.CoinScale) + instance.dataSource.GetFloatParameter(ModifyDataType.StatisticExtraCoinScale)));
    }

    public static float CalculateFloatGold(int gold)
    {
        return gold * (instance.dataSource.GetFloatParameter(ModifyDataType.CoinScale) + instance.dataSource.GetFloatParameter(ModifyDataType.StatisticExtraCoinScale));
    }

    public static int CalculateIntegerGold(int gold)
    {
        return Mathf.RoundToInt(gold * (instance.dataSource.GetFloatParameter(ModifyDataType.CoinScale) + instance.dataSource.GetFloatParameter(ModifyDataType.StatisticExtraCoinScale)));
    }

    public static float MAX_COOL_DOWN_TIME = 5f;

    public static float HURT_HP_RESUME_POINT = 1f;



    /// <summary>
    /// Load the cloned data back into the data source.
    /// </summary>
    private void LoadData()
    {
        // inGamePlay is set before copying, as Awake also does, so the restored model is in the
        // same in-game state.
        dataSource.inGamePlay = true;
        dataSource.CopyClone(clonedDataSource);
    }

    /// <summary>
    /// Save data which may be modifed by other class.
    /// </summary>
    private void SaveData()
    {
        // Replaces the snapshot, so it sets the base that every later Refresh restores.
        clonedDataSource = dataSource.Clone();
    }
    /// <summary>
    /// Update the ads viewed per sedonds.
    /// </summary>
    private void UpdateAds()
    {
        // One-shot. When the scaled countdown runs out, time is paused under the "AD" key and an
        // ad is requested only if video ads are enabled. adsViewed is set either way, so this
        // never runs again.
        if (adsViewed) return;
        adsTimer -= Time.deltaTime;
        if (adsTimer < 0)
        {
            if (AdvertisementViewModel.Instance.EnableVideoAD)
            {
                TimeController.GetInstance().SetTimeScale("AD", 0f);
                AdvertisementViewModel.ViewAd(AdCategory.MainMenuWait);
            }
            adsViewed = true;
        }

    }

    private void UpdateInfoHintTimer()
    {
        // The game hint turns itself off after infoHintDuration seconds, and its timer only
        // advances while the hint is on.
        if (!EnableGameHint) return;
        infoHintTimer += Time.deltaTime;
        if (infoHintTimer> infoHintDuration)
        {                     
            infoHintTimer = 0f;
            EnableGameHint = false;
        }
    }
    #endregion
}
