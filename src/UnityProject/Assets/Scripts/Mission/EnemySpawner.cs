/*
 * Spawns pooled enemies and fills in their stats before activating them. Awake registers every
 * configured prefab with enemyPool and maps each EnemyType to its config. It also turns the
 * weights into cumulative probabilities for GetRandomEnemyConfig. Spawn requests come from trigger
 * hits on tagged spawn points, from the public SpawnEnemy overloads, and from summon and scripted
 * callers. Each request takes a free object from the pool, sets HP, score, fever energy, animation
 * offset and movement, calls Init and only then activates the object. HP depends on the current
 * LevelManager level type and on useDefaultHP, and RecycleEnemy hands objects back to the same
 * pool.
 */
using Gravity.IxvoVia;
using System;
using System.Collections.Generic;
using UnityEngine;

public class EnemySpawner : MonoBehaviour
{
    /// <summary>
    /// Used as the key of enemyTypeDictionary, so each config needs a distinct value because Awake
    /// adds them with Dictionary.Add.
    /// </summary>
    public enum EnemyType
    {
        None = -1,
        NormalAttack = 0,
        JumpAttack = 1,
        ShootAttack = 2,
        FlyingEnemy = 3,
        EscapeEnemy = 4,
        DashEnemy = 5,
        WaterBoss = 6,
        BigDashEnemy = 7,
        BlueDashEnemy = 8,
        ShootEnemy = 9,
        FireBoss = 10,

    }

    /// <summary>
    /// Set by Awake or found lazily by Instance, and cleared in OnDisable.
    /// </summary>
    private static EnemySpawner instance;

    [Serializable]
    public class EnemyInfo
    {
        public float hp;
        public float score;
        public float feverEnergy;
        public bool canMove;
    }

    [Serializable]
    public class EnemyConfig
    {
        public EnemyType type;
        public GameObject prefab;

        public int preloadNumber;

        public float probabilityWeight;

        /// <summary>
        /// Upper bound of this config's slice of the range 0 to 1 after Awake, that is, the running
        /// sum of normalized weights up to and including this entry; it stays 0 if the weights sum
        /// to zero.
        /// </summary>
        internal float normalizedProbability;

        /// <summary>
        /// Entries created in code or newly added in the inspector start with ten preloaded
        /// instances and weight 1.
        /// </summary>
        public EnemyConfig()
        {
            preloadNumber = 10;
            probabilityWeight = 1;
        }
    }


    //test global enemy para
    public float globalEnemyHP;
    public float globalEnemyScore = 50f; 
    public float bossEnemyScore = 100;

    /// <summary>
    /// Shared by every spawn overload and by RecycleEnemy; Awake registers each config's prefab on
    /// it.
    /// </summary>
    public ObjectPool enemyPool;

    public EnemyConfig[] configs;

    public bool enableDebug;

    /// <summary>
    /// Built in Awake from configs; a lookup for a spawn point's enemyType fails when no config has
    /// that type.
    /// </summary>
    private Dictionary<EnemyType, EnemyConfig> enemyTypeDictionary;

    /// <summary>
    /// Returns the cached spawner, or searches the scene with FindObjectOfType when none is cached
    /// or the cached one was destroyed; logs and returns null if the scene has none.
    /// </summary>
    public static EnemySpawner Instance
    {
        get
        {
            if (!instance)
            {
                instance = FindObjectOfType(typeof(EnemySpawner)) as EnemySpawner;
                if (!instance)
                    Debug.Log("Can not find EnemySpawner instance");
            }
            return instance;
        }
    }

    private void OnDisable()
    {
        // Clearing here makes the next Instance access search the scene again instead of returning
        // a disabled spawner.
        instance = null;
    }

    private void Awake()
    {
        instance = this;

        //register res 
        enemyTypeDictionary = new Dictionary<EnemyType, EnemyConfig>();
        // Dictionary.Add throws on a duplicate type, which stops Awake before the probability
        // table is built.
        foreach (EnemyConfig config in configs)
        {
            enemyPool.RegisterPrefab(config.prefab, config.preloadNumber, false, config.preloadNumber);
            enemyTypeDictionary.Add(config.type, config);
        }

        //init probability;
        float total = 0;
        foreach (EnemyConfig config in configs)
        {
            total += config.probabilityWeight;
        }

        // Returning here leaves every normalizedProbability at 0, so GetRandomEnemyConfig finds no
        // match and returns null.
        if (total == 0)
        {
            Debug.LogError("Invalid weight", gameObject);
            return;
        }

        // Example: weights 1, 1, 2 give total 4 and bounds 0.25, 0.5, 1.0 in array order.
        float accumulator = 0;
        foreach (EnemyConfig config in configs)
        {
            config.normalizedProbability = (config.probabilityWeight / total) + accumulator; //每个概率是该项 除以总数量 ，再加上前面所有概率的累加和
            accumulator += config.probabilityWeight / total;
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        // Only colliders tagged EnemySpawnPoint start a spawn; the spawn points themselves are
        // found under the hit object.
        if (other.CompareTag("EnemySpawnPoint"))
        {
            SpawnEnemyAsync(other.gameObject);
        }
    }

    /// <summary>
    /// Picks the first config whose cumulative bound exceeds a uniform draw, so with bounds 0.25,
    /// 0.5, 1.0 a draw of 0.3 selects the second. Array.Find returns null when no bound exceeds the
    /// draw.
    /// </summary>
    private EnemyConfig GetRandomEnemyConfig()
    {
        float value = UnityEngine.Random.Range(0.0f, 1.0f);
        EnemyConfig config = Array.Find(configs, x => value < x.normalizedProbability);
        return config;
    }

    /// <summary>
    /// Spawns every untriggered EnemySpawnPoint under the hit object, inactive children included,
    /// and skips unknown types with a warning. No boss config is passed, so these enemies are
    /// parented to the current chunk whenever one exists.
    /// </summary>
    private void SpawnEnemyAsync(GameObject spawnPoint)
    {
        if (enableDebug)
        {
            Debug.Log("SpawnEnemy " + spawnPoint, spawnPoint);
        }

        EnemySpawnPoint[] spawnConfigs = spawnPoint.GetComponentsInChildren<EnemySpawnPoint>(true);

        foreach (EnemySpawnPoint spawnConfig in spawnConfigs)
        {
            //if this spawn config has been triggered, skip it
            if (spawnConfig && spawnConfig.triggered)
            {
                continue;
            }

            EnemyConfig config;
            if (!enemyTypeDictionary.TryGetValue(spawnConfig.enemyType, out config))
            {
                Debug.LogWarning("Unknown enemy type " + spawnConfig.enemyType, spawnPoint);
                continue;
            }
            // Init reads the position from initConfig, so it is refreshed from the point's current
            // transform before spawning.
            spawnConfig.initConfig.position = spawnConfig.transform.position;

            // Set before spawning, so a later trigger on the same object skips this point even if
            // the pool had no free object.
            spawnConfig.triggered = true;

            SpawnEnemy(config.prefab, spawnConfig);
        }
    }

    /// <summary>
    /// True only when a LevelManager exists and the level is EndlessLevel; the enemy type does not
    /// change the result.
    /// </summary>
    private bool CheckIfNeedOverridePara(EnemyType type)
    {
        LevelManager GM = LevelManager.Instance;
        if (GM == null)
        {
            return false;
        }

        bool havePara = true;


        return havePara && GM.levelType == LevelType.EndlessLevel;
    }

    /// <summary>
    /// True only for mission or boss levels while GameData reports external data in use; callers
    /// then scale HP by the selected level node's attackFactor.
    /// </summary>
    private bool CheckIfNeedUseGlobalHP(EnemyType type)
    {
        LevelManager GM = LevelManager.Instance;
        if (GM == null)
        {
            return false;
        }

        bool havePara = true;


        return havePara && (GM.levelType == LevelType.MissionLevel || GM.levelType == LevelType.BossLevel) && 
               GameData.Instance.UseExternalData;
    }

    /// <summary>
    /// Public form of the trigger path. It gathers only active EnemySpawnPoint children and passes
    /// each point's own BossEnemyConfig on. An unknown type ends the whole call, so later points
    /// stay untriggered.
    /// </summary>
    public void SpawnEnemy(GameObject spawnPoint)
    {
        if (enableDebug)
        {
            Debug.Log("SpawnEnemy " + spawnPoint, spawnPoint);
        }

        EnemySpawnPoint[] spawnConfigs = spawnPoint.GetComponentsInChildren<EnemySpawnPoint>();

        foreach (EnemySpawnPoint spawnConfig in spawnConfigs)
        {
            //if this spawn config has been triggered, skip it
            if (spawnConfig && spawnConfig.triggered)
            {
                continue;
            }

            EnemyConfig config;
            if (!enemyTypeDictionary.TryGetValue(spawnConfig.enemyType, out config))
            {
                Debug.LogWarning("Unknown enemy type " + spawnConfig.enemyType, spawnPoint);
                return;
            }
            spawnConfig.initConfig.position = spawnConfig.transform.position;

            spawnConfig.triggered = true;

            // A BossEnemyConfig on the point keeps the enemy out of the chunk hierarchy and leads
            // to boss setup after activation.
            BossEnemyConfig bossConfig = spawnConfig.GetComponent<BossEnemyConfig>();

            SpawnEnemy(config.prefab, spawnConfig, bossConfig);
        }
        return;
    }

    /// <summary>
    /// Spawns one enemy for a placed element point with scaled HP. Returns null when the point has
    /// no spline, its type has no config or the pool has no free object; only in the last case has
    /// triggered already been set.
    /// </summary>
    public GameObject SpawnEnemy(EnemySpawnPoint spawnConfig, GameElementPoint point, float hpScale, float score)
    {
        Transform spwanPointTransform = spawnConfig.transform;
        if (spawnConfig.initConfig.curvySpline == null)
        {
            Debug.LogError("Spline not Set yet on node " + spwanPointTransform.name);
            return null;
        }

        EnemyConfig config;
        if (!enemyTypeDictionary.TryGetValue(spawnConfig.enemyType, out config))
        {
            return null;
        }
        spawnConfig.initConfig.position = spwanPointTransform.position;

        spawnConfig.triggered = true;
        
        GameObject obj = enemyPool.GetFreeObject(config.prefab);
        if (obj == null)
        {
            return null;
        }

        BossEnemyConfig bossConfig = point.GetComponent<BossEnemyConfig>();

        // Non-boss enemies go under the owning chunk's dynamicGroup and keep their world position.
        if (point && !bossConfig)
        {
            Chunk chunk = point.owner;
            obj.transform.SetParent(chunk.dynamicGroup, true);
        }

        IEnemy enemy = obj.GetComponent<IEnemy>();

        //test global enemy para
        EnemyType enemyType = spawnConfig.enemyType;
        bool overriderd = this.CheckIfNeedOverridePara(enemyType);
        // Endless levels scale by the caller's hpScale: hpScale 1.5 and enemyHP 100 give HP 150,
        // and the shield uses the same 1.5.
        if (overriderd && !spawnConfig.useDefaultHP)
        {
            enemy.HP = hpScale * spawnConfig.enemyHP;
            enemy.Score = this.globalEnemyScore;
            spawnConfig.initConfig.shieldHpScale = hpScale; //屏障血量 
        }
        else if (this.CheckIfNeedUseGlobalHP(enemyType) && !spawnConfig.useDefaultHP)
        {
            // Mission and boss levels with external data scale by attackFactor: a factor of 2 and
            // enemyHP 100 give HP 200.
            LevelNodeInfo nodeInfo = GameStateManager.Instance.SelectedLevelNode;
            enemy.HP = nodeInfo.NestLevelData.attackFactor * spawnConfig.enemyHP;
            enemy.Score = this.globalEnemyScore;        //怪物积分
            spawnConfig.initConfig.shieldHpScale = nodeInfo.NestLevelData.attackFactor; //屏障血量 
        }
        else
        {
            // With useDefaultHP set, or with neither level condition met, the configured HP is
            // used unscaled.
            enemy.HP = spawnConfig.enemyHP;
            enemy.Score = this.globalEnemyScore;
        }

        enemy.FeverEnergy = spawnConfig.feverEnergy;
        // Each enemy gets a random offset between 0 and 1, so enemies spawned together do not
        // start their animation at the same point.
        IAnimationOffset animationOffset = enemy as IAnimationOffset;
        if (animationOffset != null)
            animationOffset.SetAnimationOffset(UnityEngine.Random.Range(0.0f, 1.0f));

        IMoveable moveable = enemy as IMoveable;
        if (moveable != null)
        {
            moveable.CanMove = spawnConfig.canMove;
            moveable.SwitchLane = spawnConfig.switchLane;
        }

        // Init runs while the object is still inactive, and activation follows once all fields are
        // set.
        enemy.Init(spawnConfig.initConfig);

        // Copies counter settings from a CounterEnemyConfig on the element point when both sides
        // support them.
        this.InitCounterEnemy(enemy as CounterEnemy, point.gameObject);

        obj.SetActive(true);

        //boss初始化
        if (bossConfig)
        {
            // Boss setup runs after activation, and bossEnemyScore replaces globalEnemyScore only
            // when the enemy implements IBossEnemy.
            IBossEnemy bossEnemy = enemy as IBossEnemy;
            if (bossEnemy != null)
            {
                bossEnemy.SetupBossEnemy(bossConfig);
                enemy.Score = this.bossEnemyScore;
            }
        }
        return obj;
    }

    /// <summary>
    /// Leaves the enemy unchanged when it is not a CounterEnemy or the point carries no
    /// CounterEnemyConfig.
    /// </summary>
    private void InitCounterEnemy(CounterEnemy counterEnemy, GameObject spawnPoint)
    {
        if (counterEnemy == null)
        {
            return;
        }

        CounterEnemyConfig config = spawnPoint.GetComponent<CounterEnemyConfig>();
        if (config == null)
        {
            return;
        }

        counterEnemy.counterMaxCount = config.counterMaxCount;
        counterEnemy.counterTimeSpan = config.counterTimeSpan;
    }

    /// <summary>
    /// Shared by both spawn-point loops. Unlike the element-point overload, endless levels keep the
    /// configured HP and fix the shield ratio at 1. Parenting uses ChunkManager's current chunk
    /// rather than the point's owner.
    /// </summary>
    private GameObject SpawnEnemy(GameObject prefab, EnemySpawnPoint spawnConfig, BossEnemyConfig bossConfig = null)
    {
        GameObject obj = enemyPool.GetFreeObject(prefab);
        if (obj == null)
        {
            return null;
        }

        if (ChunkManager.Instance && ChunkManager.Instance.currentChunk && !bossConfig)
        {
            Chunk chunk = ChunkManager.Instance.currentChunk;
            obj.transform.SetParent(chunk.dynamicGroup, true);
        }

        IEnemy enemy = obj.GetComponent<IEnemy>();
        

        //test global enemy para
        EnemyType enemyType = spawnConfig.enemyType;

        bool overriderd = this.CheckIfNeedOverridePara(enemyType);
        if (overriderd && !spawnConfig.useDefaultHP)
        {
            enemy.HP = spawnConfig.enemyHP;
            enemy.Score = this.globalEnemyScore;
            spawnConfig.initConfig.shieldHpScale = 1;       //特殊地图默认比例为1
        }
        else if (this.CheckIfNeedUseGlobalHP(enemyType) && !spawnConfig.useDefaultHP)
        {
            LevelNodeInfo nodeInfo = GameStateManager.Instance.SelectedLevelNode;
            enemy.HP = nodeInfo.NestLevelData.attackFactor * spawnConfig.enemyHP ;
            enemy.Score = this.globalEnemyScore;        //怪物积分
            spawnConfig.initConfig.shieldHpScale = nodeInfo.NestLevelData.attackFactor; //屏障对于怪物血量的比率
        }
        else
        {
            enemy.HP = spawnConfig.enemyHP;
            enemy.Score = this.globalEnemyScore;
        }

        enemy.FeverEnergy = spawnConfig.feverEnergy;
        IAnimationOffset animationOffset = enemy as IAnimationOffset;
        if (animationOffset != null)
            animationOffset.SetAnimationOffset(UnityEngine.Random.Range(0.0f, 1.0f));

        IMoveable moveable = enemy as IMoveable;
        if (moveable != null)
        {
            moveable.CanMove = spawnConfig.canMove;
            moveable.SwitchLane = spawnConfig.switchLane;
        }

        enemy.Init(spawnConfig.initConfig);
        obj.SetActive(true);

        //boss初始化
        if (bossConfig)
        {
            IBossEnemy bossEnemy = enemy as IBossEnemy;
            if (bossEnemy != null)
            {
                bossEnemy.SetupBossEnemy(bossConfig);
                enemy.Score = this.bossEnemyScore;
            }
        }
        
        return obj;
    }

    /// <summary>
    /// Hands the object back to enemyPool so later GetFreeObject calls can hand it out again.
    /// </summary>
    public void RecycleEnemy(GameObject instance)
    {
        if (enableDebug)
        {
            Debug.Log("RecycleEnemy " + instance, instance);
        }

        enemyPool.SetFreeObject(instance);
    }

    /// <summary>
    /// Summoned enemies take HP and score straight from the summon point with no level scaling.
    /// Only CanMove is set, and a fresh InitConfig carries just the spline and the position.
    /// </summary>
    public GameObject SpawnEnemy(GameObject prefab, SummonSpawnPoint spawnConfig)      
    {
        GameObject obj = enemyPool.GetFreeObject(prefab);
        if (obj == null)
        {
            return null;
        }

        IEnemy enemy = obj.GetComponent<IEnemy>();
        enemy.HP = spawnConfig.enemyHP;
        enemy.Score = spawnConfig.enemyScore;
        enemy.FeverEnergy = spawnConfig.feverEnergy;
        IAnimationOffset animationOffset = enemy as IAnimationOffset;
        if (animationOffset != null)
            animationOffset.SetAnimationOffset(UnityEngine.Random.Range(0.0f, 1.0f));

        IMoveable moveable = enemy as IMoveable;
        if (moveable != null)
        {
            moveable.CanMove = spawnConfig.canMove;
        }

        InitConfig initConfig = new InitConfig()
        {
            curvySpline = spawnConfig.spline,
            position = spawnConfig.transform.position,
        };

        enemy.Init(initConfig);
        obj.SetActive(true);
        return obj;
    }

    /// <summary>
    /// Scripted spawn from explicit values: stats come from info, and the InitConfig fixes
    /// moveSpeed at 2.
    /// </summary>
    public GameObject SpawnEnemy(GameObject prefab, FluffyUnderware.Curvy.CurvySpline spline, Vector3 position, EnemySpawner.EnemyInfo info)
    {
        GameObject obj = enemyPool.GetFreeObject(prefab);
        if (obj == null)
        {
            return null;
        }

        IEnemy enemy = obj.GetComponent<IEnemy>();
        enemy.HP = info.hp;
        enemy.Score = info.score;
        enemy.FeverEnergy = info.feverEnergy;
        IAnimationOffset animationOffset = enemy as IAnimationOffset;
        if (animationOffset != null)
            animationOffset.SetAnimationOffset(UnityEngine.Random.Range(0.0f, 1.0f));

        IMoveable moveable = enemy as IMoveable;
        if (moveable != null)
        {
            moveable.CanMove = info.canMove;
        }

        InitConfig initConfig = new InitConfig()
        {
            curvySpline = spline,
            position = position,
            moveSpeed = 2f,
        };

        enemy.Init(initConfig);
        obj.SetActive(true);
        return obj;
    }


    /// <summary>
    /// Linear scan of configs that answers the same question as a key lookup in
    /// enemyTypeDictionary.
    /// </summary>
    public bool CheckEnemyTypeValid(EnemyType type)
    {
        foreach (EnemyConfig config in configs)
        {
            if (config.type == type)
            {
                return true;
            }
        }
        return false;
    }


}
