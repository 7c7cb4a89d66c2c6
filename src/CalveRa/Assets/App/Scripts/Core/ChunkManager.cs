/*
 * Builds and recycles a track of connected level chunks for endless and story levels. Endless
 * levels use either a legacy pool of weighted prefabs (chunkConfigs, freeDictionary) or a
 * scene-style and group layout from levelConfig, which is shuffled into queues per style and
 * group. Each placed chunk is snapped to sceneStartNode, linked to lastChunk and queued in
 * currentChunkQueue. As the player triggers chunks, RecycleLastChunk moves passed chunks through a
 * bounded pending queue back to the pool and tops the track up via GenerateChunk. Distance
 * counters raise a pending treasure or boss event, and the next generated chunk serves it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using FluffyUnderware.Curvy;
using System.Linq;
using System;

public class ChunkManager : MonoBehaviour
{

    #region Inspector
    /// <summary>
    /// Selects the style/group generator from levelConfig; when false, Awake builds the legacy
    /// weighted pool instead.
    /// </summary>
    public bool useNewRandomMode = true;
    /// <summary>
    /// Distance of track laid since the last reset at which CurrentChangeStyleDistance raises a
    /// Boss event.
    /// </summary>
    public float changeStyleDistance;
    public float minDistance = 80;
    public float maxDistance = 120;
    /// <summary>
    /// Length of track to keep ahead of the player; Start subtracts the intro chunk from this when
    /// building the first stretch.
    /// </summary>
    public float pendingDistance = 100;
    public float treasureDistance;
    /// <summary>
    /// Number of passed chunks held in pendingQueue before the oldest is recycled.
    /// </summary>
    public int pendingQueueCount = 3;

    public LevelConfig levelConfig;
    public ChunkConfig[] chunkConfigs;

    public Transform freeNode;
    public Transform generatedNode;
    public Transform sceneStartNode;
    /// <summary>
    /// Most recently placed chunk; each new chunk is Init-linked to it. Whatever is assigned in the
    /// Inspector becomes the intro chunk in Awake.
    /// </summary>
    public Chunk lastChunk;
    /// <summary>
    /// Optional chunk placed first by GenerateChunkQueue; Awake replaces the prefab reference with
    /// an inactive instance, and RecycleChunk destroys it and sets this to null so it is used once.
    /// </summary>
    public Chunk startChunk;
    public LevelType levelType;
    public List<Chunk> storyModeChunks;
    public bool ignoreDestroyIntroChunk;
    /// <summary>
    /// When true, chunk lists hold prefabs that are instantiated on demand and destroyed on
    /// recycle; when false, every chunk is preinstantiated and reused.
    /// </summary>
    public bool useDynamicChunk;
    /// <summary>
    /// Style names cycled, in array order, by ResetRandomSceneStyleSequence; the first entry
    /// becomes the starting style.
    /// </summary>
    public string[] currentActiveStyle;
    public bool tutorialBossLevel = false;
    public bool enableDebug = false;


    #endregion

    internal Chunk currentChunk = null;
    internal List<DebugInfo> debugList;

    private Chunk introChunk;
    private string currentSceneStyle;
    /// <summary>
    /// Running track length used to offset each chunk's game elements; rebased by the Recalculate
    /// methods when a chunk is triggered.
    /// </summary>
    private float totalDistanceGenerated = 0f;
    private ChunkConfig soloChunkConfig;
    /// <summary>
    /// Length of placed chunks not yet recycled: raised on placement, lowered in RecycleChunk.
    /// </summary>
    private float remainingDistance;
    /// <summary>
    /// Legacy pool: prefab name to inactive instances ready for reuse.
    /// </summary>
    private Dictionary<string, Queue<Chunk>> freeDictionary;
    /// <summary>
    /// Placed chunks in track order; the head is the chunk the player is on.
    /// </summary>
    private Queue<Chunk> currentChunkQueue;
    /// <summary>
    /// Passed chunks kept alive until more than pendingQueueCount accumulate.
    /// </summary>
    private Queue<Chunk> pendingQueue;
    private float pendingChunkLength;
    private Queue<string> storyModeConfig;
    private string oldGroupName = "NULL";
    private Dictionary<string, List<string>> groupRandomNameDictionary;
    private Dictionary<string, List<LevelConfig.GroupPriorityItem>> groupPriorityDictionary;
    private Dictionary<string, string> treasureGroupNameDictionary;
    private List<string> runningTimeRandomNameList;
    /// <summary>
    /// Style to group name to chunk list, built once from levelConfig; holds prefabs in dynamic
    /// mode and instances otherwise.
    /// </summary>
    private Dictionary<string, Dictionary<string, List<Chunk>>> chunkDictionary;
    /// <summary>
    /// Same keys as chunkDictionary; each queue is a shuffled draw order that is refilled from the
    /// list when empty.
    /// </summary>
    private Dictionary<string, Dictionary<string, Queue<Chunk>>> chunkQueueDictionary;
    /// <summary>
    /// Previous style to target style to the name of the group whose chunk bridges them.
    /// </summary>
    private Dictionary<string, Dictionary<string, string>> changeSceneStyleMap;
    private float currentChangeStyleDistance;
    private float currentTreasureDistance;
    private ActionEvent pendingEvent;
    private int totalStyle;
    /// <summary>
    /// Boss types ResetBossChunkQueue picks between; it removes the current type only while
    /// choosing, so the list holds both entries again afterwards.
    /// </summary>
    List<EnemySpawner.EnemyType> validEnemyType = new List<EnemySpawner.EnemyType>() {
        EnemySpawner.EnemyType.FireBoss,
        EnemySpawner.EnemyType.WaterBoss
    };
    private EnemySpawner.EnemyType enemyType = EnemySpawner.EnemyType.None;

    private Queue<string> currentGroupSequence;
    private Queue<string> currentStyleSequence;
    private List<Chunk> chunkRandomPendingList;
    private GameObject currentSkyBox;

    // Debug
    private Queue<string> generatedChunkQueue;
    private Queue<string> recycledChunkQueue;
    private Queue<string> triggeredChunkQueue;

    /// <summary>
    /// Each read consumes one group name, so reading it only for logging changes which group the
    /// next chunk comes from. When the sequence is empty it is rebuilt for the current style before
    /// dequeuing.
    /// </summary>
    public string CurrentLevelGroup
    {
        get
        {
            if (currentGroupSequence == null || currentGroupSequence.Count == 0)
            {
                ResetRandomGroupSequence();
            }

            var result = currentGroupSequence.Dequeue();
            if (enableDebug)
            {
                Debug.LogFormat("Group Changed From {0} to {1} ", oldGroupName, result);
                oldGroupName = result;
            }
            return result;
        }
    }

    /// <summary>
    /// Adding track length here can raise a Boss event: with changeStyleDistance 500, values 480
    /// then 520 leave 480 and then set Boss and reset to 0. Writes are ignored while a boss is
    /// enabled, so the counter does not advance during a boss.
    /// </summary>
    public float CurrentChangeStyleDistance
    {
        get
        {
            return currentChangeStyleDistance;
        }
        set
        {
            if (BossBattleController.Instance.bossEnabled)
            {
                return;
            }
            currentChangeStyleDistance = value;
            if (currentChangeStyleDistance > changeStyleDistance)
            {
                PendingEvent = ActionEvent.Boss;
                currentChangeStyleDistance = 0;
            }
        }
    }

    /// <summary>
    /// Same pattern as CurrentChangeStyleDistance, raising Treasure once the counter exceeds
    /// treasureDistance; writes are ignored while a boss is enabled.
    /// </summary>
    public float CurrentTreasureDistance
    {
        get
        {
            return currentTreasureDistance;
        }
        set
        {
            if (BossBattleController.Instance.bossEnabled)
            {
                return;
            }
            currentTreasureDistance = value;
            if (currentTreasureDistance > treasureDistance)
            {
                PendingEvent = ActionEvent.Treasure;
                currentTreasureDistance = 0;
            }
        }
    }

    /// <summary>
    /// Writes are ignored while a boss battle has started. A pending ChangeStyle can only be
    /// cleared to None, so a Treasure or Boss raised meanwhile is dropped rather than replacing it.
    /// </summary>
    public ActionEvent PendingEvent
    {
        get
        {
            return pendingEvent;
        }
        set
        {
            if (BossBattleController.Instance.BossBattleStart)
            {
                return;
            }

            if (pendingEvent == ActionEvent.ChangeStyle && value != ActionEvent.None)
            {
                return;
            }

            pendingEvent = value;
        }
    }
    private static ChunkManager instance;
    private static bool excuteOnce;
    /// <summary>
    /// The scene is searched once; if nothing is found, excuteOnce stops further searches until
    /// OnDisable clears both fields.
    /// </summary>
    public static ChunkManager Instance
    {
        get
        {
            if (!instance && !excuteOnce)
            {
                instance = FindObjectOfType(typeof(ChunkManager)) as ChunkManager;
                if (!instance)
                    Debug.Log("Can not find ChunkManager instance");
                excuteOnce = true;
            }
            return instance;
        }
    }

    void OnDisable()
    {
        instance = null;
        excuteOnce = false;
    }

    /// <summary>
    /// Always sets up the runtime queues, the start chunk and the style config. The legacy pool
    /// below is built only when useNewRandomMode is off and the level is Endless or a tutorial boss
    /// level.
    /// </summary>
    void Awake()
    {
        freeDictionary = new Dictionary<string, Queue<Chunk>>();
        currentChunkQueue = new Queue<Chunk>();
        pendingQueue = new Queue<Chunk>();
        introChunk = lastChunk;
        currentChunk = lastChunk;
        generatedChunkQueue = new Queue<string>();
        recycledChunkQueue = new Queue<string>();
        triggeredChunkQueue = new Queue<string>();
        InitStartChunk();
        InitEndlessLevelConfig();
        if (useNewRandomMode || levelType != 0 && !tutorialBossLevel)
        {
            return;
        }

        foreach (var configItem in chunkConfigs)
        {
            var chunkQueue = new Queue<Chunk>();
            // Keys are prefab names, so Dictionary.Add throws if two configs share a prefab name.
            freeDictionary.Add(configItem.prefab.name, chunkQueue);
            if (configItem.solo)
            {
                soloChunkConfig = configItem;
            }

            for (int i = 0; i < configItem.preloadNumber; i++)
            {
                var instance = CreateNewChunk(configItem);
                chunkQueue.Enqueue(instance);
            }
        }

        float totalWeight = 0f;
        foreach (var configItem in chunkConfigs)
        {
            totalWeight += configItem.probabilityWeight;
        }

        if (totalWeight == 0f)
        {
            Debug.LogError("Invalid weight", gameObject);
            return;
        }

        // Turns weights into cumulative upper bounds for GetRandomChunkConfig: weights 1 and 3
        // give 0.25 and 1.0, so a roll of 0.6 picks the second config.
        float accumulatedProbability = 0f;
        foreach (var configItem in chunkConfigs)
        {
            configItem.normalizedProbability = configItem.probabilityWeight / totalWeight + accumulatedProbability;
            accumulatedProbability += configItem.probabilityWeight / totalWeight;
        }
    }

    // Use this for initialization
    void Start()
    {
        if (lastChunk == null)
        {
            return;
        }
        sceneStartNode.transform.position = lastChunk.endNode.position;

        if (levelType == LevelType.Endless)
        {
            GenerateWorld(maxDistance - lastChunk.Distance);
        }
        else if (levelType == LevelType.StoryMode)
        {
            this.GenerateConfigWorld(storyModeChunks);
        }
    }

    /// <summary>
    /// Places a batch from GenerateChunkQueue end to end. totalDistanceGenerated first takes in the
    /// current last chunk so that the first new chunk's elements start after it. The batch length
    /// then feeds the event counters, which may raise Treasure or Boss for a later GenerateChunk.
    /// </summary>
    public void GenerateWorld(float distance)
    {
        if (enableDebug)
            Debug.Log("GenerateWorld, distance " + distance);

        var chunks = GenerateChunkQueue(distance);
        if (chunks == null)
            return;
        float totalDistance = 0;
        totalDistanceGenerated += lastChunk.Distance;

        foreach (var chunk in chunks)
        {
            totalDistance += chunk.Distance;
            chunk.gameObject.SetActive(true);
            chunk.transform.SetParent(generatedNode);
            // Snaps the chunk to the running anchor and then moves the anchor to the chunk's end
            // node, so the next chunk attaches seamlessly.
            chunk.SetPosition(sceneStartNode.position, sceneStartNode.rotation);
            sceneStartNode.position = chunk.endNode.position;
            sceneStartNode.rotation = chunk.endNode.rotation;
            chunk.Init(lastChunk);
            chunk.AddGameElementDistance(totalDistanceGenerated);
            chunk.PushSpawnPointToController();
            totalDistanceGenerated += chunk.Distance;
            currentChunkQueue.Enqueue(chunk);
            lastChunk = chunk;
        }
        remainingDistance += totalDistance;
        CurrentChangeStyleDistance += totalDistance;
        CurrentTreasureDistance += totalDistance;
    }

    /// <summary>
    /// Used in dynamic mode to instantiate a dequeued prefab. The clone keeps the prefab's name, so
    /// debug logs and legacy name lookups match. Unless dynamic mode is on, it is parked inactive
    /// under freeNode.
    /// </summary>
    Chunk CreateChunk(Chunk chunkPrefab)
    {
        var chunkObject = Instantiate(chunkPrefab);
        chunkObject.prefabName = chunkPrefab.name;
        if (!useDynamicChunk)
        {
            chunkObject.gameObject.SetActive(false);
            chunkObject.transform.SetParent(freeNode, false);
            chunkObject.transform.localPosition = Vector3.zero;
            chunkObject.transform.rotation = Quaternion.identity;
        }
        chunkObject.name = chunkPrefab.name;
        return chunkObject;
    }

    /// <summary>
    /// Replaces the startChunk prefab reference with an inactive instance parked under freeNode, so
    /// GenerateChunkQueue can place it like any pooled chunk.
    /// </summary>
    private void InitStartChunk()
    {
        if (startChunk == null)
        { return; }

        var chunkObject = Instantiate(startChunk);
        chunkObject.prefabName = startChunk.name;
        chunkObject.gameObject.SetActive(false);
        chunkObject.transform.SetParent(freeNode, false);
        chunkObject.transform.localPosition = Vector3.zero;
        chunkObject.transform.rotation = Quaternion.identity;
        startChunk = chunkObject;
    }

    /// <summary>
    /// Adds one chunk to the end of the track. A pending event takes priority in the new mode, then
    /// a normal group chunk is used. In legacy mode a random prefab is chosen and then swapped for
    /// a free instance of it. If either step yields nothing, the method returns without placing
    /// anything, and RecycleLastChunk's loop detects this.
    /// </summary>
    void GenerateChunk()
    {
        Chunk chunk = null;
        if (useNewRandomMode && PendingEvent != ActionEvent.None)
        {
            switch (PendingEvent)
            {
                case ActionEvent.Treasure:
                    chunk = GetTreasureChunk();
                    CurrentTreasureDistance = 0;
                    // The field write clears the counter even while bossEnabled, when the property
                    // setter returns early.
                    currentTreasureDistance = 0;
                    break;
                case ActionEvent.ChangeStyle:
                    chunk = GetSceneStyleChangeChunk();
                    if (chunk == null && enableDebug)
                    {
                        Debug.LogWarning("Scene style change fail");
                    }
                    CurrentChangeStyleDistance = 0;
                    currentChangeStyleDistance = 0;
                    break;
                case ActionEvent.Boss:
                    chunk = GetBossChunk();
                    CurrentChangeStyleDistance = 0;
                    break;
            }
            PendingEvent = ActionEvent.None;

        }
        else if (useNewRandomMode)
        {
            chunk = GetChunk();
        }
        else
        {
            chunk = GetRandomOptimizatedPrefab();
        }

        if (chunk == null)
        {
            if (enableDebug)
            {
                Debug.LogError("No valid chunks");
            }
            return;
        }

        // In the new mode the chunk is already a usable instance; in legacy mode it is a prefab,
        // and a pooled copy with the same name is taken instead.
        var chunkToUse = useNewRandomMode ? chunk : GetFreeChunk(chunk.name);

        if (chunkToUse == null)
        {
            if (enableDebug)
            {
                Debug.LogError("No valid free chunks");
            }
            return;
        }

        chunkToUse.gameObject.SetActive(true);
        chunkToUse.transform.SetParent(generatedNode);
        chunkToUse.SetPosition(sceneStartNode.position, sceneStartNode.rotation);
        sceneStartNode.position = chunkToUse.endNode.position;
        sceneStartNode.rotation = chunkToUse.endNode.rotation;
        chunkToUse.Init(lastChunk);
        chunkToUse.AddGameElementDistance(totalDistanceGenerated);
        chunkToUse.PushSpawnPointToController();
        currentChunkQueue.Enqueue(chunkToUse);
        lastChunk = chunkToUse;
        remainingDistance += chunkToUse.Distance;

        CurrentChangeStyleDistance += chunkToUse.Distance;
        CurrentTreasureDistance += chunkToUse.Distance;
    }

    /// <summary>
    /// Linear search by prefab name; returns null when no config matches.
    /// </summary>
    ChunkConfig GetChunkConfigByName(string name)
    {
        foreach (var configItem in chunkConfigs)
        {
            if (configItem.prefab.name == name)
            {
                return configItem;
            }
        }
        return null;
    }

    /// <summary>
    /// Picks uniformly among prefab names that still have a free instance, ignoring
    /// probabilityWeight. Returns the prefab, not an instance, so callers pass its name to
    /// GetFreeChunk.
    /// </summary>
    Chunk GetRandomOptimizatedPrefab()
    {
        List<string> prefabNames = new List<string>();

        // Gather all valid prefabs in the Queue
        foreach (var item in freeDictionary)
        {
            if (item.Value.Count > 0)
            {
                prefabNames.Add(item.Key);
            }
        }

        if (prefabNames.Count == 0)
        {
            return null;
        }

        // Pick one prefab to use.
        int index = UnityEngine.Random.Range(0, prefabNames.Count);
        var name = prefabNames[index];
        var configItem = Array.Find<ChunkConfig>(chunkConfigs, x => x.prefab.name == name);
        return configItem.prefab;
    }

    /// <summary>
    /// A solo config overrides the weighted roll. Otherwise this returns the first config whose
    /// cumulative bound exceeds the roll; it is null if the bounds were never computed.
    /// </summary>
    ChunkConfig GetRandomChunkConfig()
    {
        if (soloChunkConfig != null)
        {
            return soloChunkConfig;
        }

        float randomNum = UnityEngine.Random.Range(0f, 1f);
        var config = Array.Find<ChunkConfig>(chunkConfigs, x => randomNum < x.normalizedProbability);
        return config;
    }

    Chunk CreateNewChunk(ChunkConfig chunkConfig)
    {
        var chunk = Instantiate(chunkConfig.prefab);
        chunk.prefabName = chunkConfig.prefab.name;
        chunk.gameObject.SetActive(false);
        chunk.transform.SetParent(freeNode, false);
        chunk.transform.localPosition = Vector3.zero;
        chunk.transform.rotation = Quaternion.identity;
        chunk.markInUse = false;
        return chunk;
    }

    /// <summary>
    /// Unlike the ChunkConfig overload this leaves the instance active; GenerateConfigWorld
    /// activates it after placing it anyway.
    /// </summary>
    Chunk CreateNewChunk(Chunk prefab)
    {
        var chunk = Instantiate(prefab);
        chunk.prefabName = prefab.name;
        chunk.transform.SetParent(freeNode, false);
        chunk.transform.localPosition = Vector3.zero;
        chunk.transform.rotation = Quaternion.identity;
        chunk.markInUse = false;
        return chunk;
    }

    /// <summary>
    /// Rebases element distances so that the triggered chunk starts at 0, skipping chunks queued
    /// before it. With A(50), B(40), C(60) and B triggered, B gets offset 0, C gets 40, and
    /// totalDistanceGenerated becomes 100.
    /// </summary>
    void RecalculateDistanceInStoryMode(Chunk chunk)
    {
        PlayerController.Instance.calculatedDistance = chunk.startTriggerDistance;
        this.totalDistanceGenerated = 0;
        float tempTotal = 0;
        bool enableAdd = false;
        foreach (var item in currentChunkQueue)
        {
            if (!enableAdd)
            {
                enableAdd = (item == chunk as Chunk);
            }
            if (!enableAdd)
            {
                continue;
            }
            item.AddGameElementDistance(tempTotal);
            tempTotal += item.Distance;
            this.totalDistanceGenerated += item.Distance;
        }
    }

    /// <summary>
    /// Rebases every queued chunk from the queue head, which the caller passes in, and moves the
    /// player's distance to that chunk's trigger distance.
    /// </summary>
    void RecalculateGameElementsDistance(Chunk chunk)
    {
        PlayerController.Instance.calculatedDistance = chunk.startTriggerDistance;
        this.totalDistanceGenerated = 0f;
        float tempTotal = 0f;
        foreach (var item in currentChunkQueue)
        {
            item.AddGameElementDistance(tempTotal);
            tempTotal += item.Distance;
            this.totalDistanceGenerated += item.Distance;
        }
    }

    /// <summary>
    /// Reports the chunk's position in currentChunkQueue through index and returns true only when
    /// that position is 0. An empty queue also returns true, and a missing chunk yields index equal
    /// to the queue count. For example, with queue A, B, C and chunk C, index is 2 and the result
    /// is false.
    /// </summary>
    bool CheckChunkException(Chunk currentChunk, out int index)
    {
        index = 0;
        foreach (var item in currentChunkQueue)
        {
            if (item == currentChunk)
            {
                break;
            }

            index++;
        }

        return index == 0;
    }

    /// <summary>
    /// Prints the generated, recycled and triggered name histories and then clears them, so each
    /// dump covers only events since the previous one.
    /// </summary>
    private void LogDebugInfo()
    {
        string debugString = "Generated Chunk List: ";
        foreach (var item in generatedChunkQueue)
        {
            debugString += string.Format("{0} -> ", item);
        }
        Debug.Log(debugString);

        debugString = "Recycle Chunk List: ";
        foreach (var item in recycledChunkQueue)
        {
            debugString += string.Format("{0} -> ", item);
        }
        Debug.Log(debugString);

        debugString = "Recycle Triggered Chunk List: ";
        foreach (var item in triggeredChunkQueue)
        {
            debugString += string.Format("{0} -> ", item);
        }
        Debug.Log(debugString);

        generatedChunkQueue.Clear();
        recycledChunkQueue.Clear();
        triggeredChunkQueue.Clear();
    }

    /// <summary>
    /// When the given chunk is not at the queue head, moves every chunk ahead of it into
    /// pendingQueue so that it becomes the head; the moved chunks are then recycled through the
    /// normal pending limit.
    /// </summary>
    void CorrectChunkException(Chunk currentChunk)
    {
        int index = 0;
        if (CheckChunkException(currentChunk, out index))
        {
            return;
        }

        Debug.LogError("Chunk Connect exception occurred , will fix it automatic");
        LogDebugInfo();
        for (int i = 0; i < index; i++)
        {
            var item = currentChunkQueue.Dequeue();
            pendingQueue.Enqueue(item);
        }
    }

    /// <summary>
    /// Editor context-menu action that orders storyModeChunks by GameObject name with string
    /// comparison, so "Chunk10" sorts before "Chunk2".
    /// </summary>
    [ContextMenu("Sort Chunks")]
    void SortStoryModeChunks()
    {
        List<GameObject> chunks = new List<GameObject>();
        foreach (var item in storyModeChunks)
        {
            chunks.Add(item.gameObject);
        }
        storyModeChunks.Clear();

        chunks.Sort(delegate (GameObject lhs, GameObject rhs)
        {
            return lhs.name.CompareTo(rhs.name);
        });

        foreach (var item in chunks)
        {
            storyModeChunks.Add(item.GetComponent<Chunk>());
        }
    }

    /// <summary>
    /// Draws the next chunk from the current style. While a boss is enabled it draws from the
    /// "GroupBossChunk" group without consuming a group name; otherwise it consumes one via
    /// CurrentLevelGroup. An empty draw queue is reshuffled from its source list first.
    /// </summary>
    Chunk GetChunk()
    {
        bool bossEnable = BossBattleController.Instance.bossEnabled;
        string groupName = bossEnable ? "GroupBossChunk" : CurrentLevelGroup;

        var localChunkQueue = chunkQueueDictionary[currentSceneStyle][groupName];
        var localSourceData = chunkDictionary[currentSceneStyle][groupName];
        if (localChunkQueue.Count <= 0)
        {
            ResetChunkQueue(localChunkQueue, localSourceData);
        }

        // In dynamic mode the queue holds prefabs, so a fresh instance is created and tagged with
        // the current style; otherwise the queued object is itself the pooled instance.
        var chunk = useDynamicChunk ? CreateChunk(localChunkQueue.Dequeue()) : localChunkQueue.Dequeue();
        if (useDynamicChunk)
        {
            chunk.style = currentSceneStyle;
        }
        generatedChunkQueue.Enqueue(chunk.name);
        return chunk;
    }

    /// <summary>
    /// Same draw as GetChunk but from the style's registered treasure group, the first Treaure
    /// group found for that style.
    /// </summary>
    Chunk GetTreasureChunk()
    {
        string groupName = treasureGroupNameDictionary[currentSceneStyle];
        var localChunkQueue = chunkQueueDictionary[currentSceneStyle][groupName];
        var localSourceData = chunkDictionary[currentSceneStyle][groupName];
        if (localChunkQueue.Count <= 0)
        {
            ResetChunkQueue(localChunkQueue, localSourceData);
        }

        var chunk = useDynamicChunk ? CreateChunk(localChunkQueue.Dequeue()) : localChunkQueue.Dequeue();
        if (useDynamicChunk)
        {
            chunk.style = currentSceneStyle;
        }
        generatedChunkQueue.Enqueue(chunk.name);
        return chunk;
    }

    /// <summary>
    /// Draws from the style's "GroupBoss" group, refilled with a single boss chunk by
    /// ResetBossChunkQueue, and sets bossEnabled. That pauses the distance counters and switches
    /// GetChunk to boss-chunk groups.
    /// </summary>
    Chunk GetBossChunk()
    {
        string sceneName = currentSceneStyle;
        string groupName = "GroupBoss";
        var localChunkQueue = chunkQueueDictionary[sceneName][groupName];
        var localSourceData = chunkDictionary[sceneName][groupName];
        if (localChunkQueue.Count <= 0)
        {
            ResetBossChunkQueue(localChunkQueue, localSourceData);
        }

        var chunk = useDynamicChunk ? CreateChunk(localChunkQueue.Dequeue()) : localChunkQueue.Dequeue();
        if (useDynamicChunk)
        {
            chunk.style = currentSceneStyle;
        }
        generatedChunkQueue.Enqueue(chunk.name);
        BossBattleController.Instance.bossEnabled = true;
        return chunk;
    }

    /// <summary>
    /// Returns null when fewer than two styles are configured. Otherwise it advances
    /// currentSceneStyle to the next style in the sequence and draws a bridging chunk from the
    /// previous style's group mapped to that target, then locks the ambient light-map data.
    /// </summary>
    Chunk GetSceneStyleChangeChunk()
    {
        if (totalStyle <= 1)
        {
            return null;
        }

        string prevStyle = currentSceneStyle;
        ResetRandomSceneStyleSequence();
        currentSceneStyle = currentStyleSequence.Dequeue();
        string nextStyle = currentSceneStyle;
        // Indexes by previous and next style, so a missing Change group for that pair makes the
        // dictionary lookup throw KeyNotFoundException.
        string groupName = changeSceneStyleMap[prevStyle][nextStyle];

        var localChunkQueue = chunkQueueDictionary[prevStyle][groupName];
        var localSourceData = chunkDictionary[prevStyle][groupName];
        if (localChunkQueue.Count <= 0)
        {
            ResetChunkQueue(localChunkQueue, localSourceData);
        }
        var chunk = useDynamicChunk ? CreateChunk(localChunkQueue.Dequeue()) : localChunkQueue.Dequeue();
        if (useDynamicChunk)
        {
            chunk.style = currentSceneStyle;
        }
        generatedChunkQueue.Enqueue(chunk.name);
        AmbientManager.Instance.LightMapDataLocked = true;

        return chunk;
    }

    /// <summary>
    /// Runs only in the new mode with a levelConfig assigned. It builds the per-style group lookups
    /// and source lists, sorts the priority groups and picks the starting style. levelConfig is set
    /// to null at the end, so a second call returns at the guard.
    /// </summary>
    private void InitEndlessLevelConfig()
    {
        if (!useNewRandomMode || levelConfig == null)
        {
            return;
        }

        treasureGroupNameDictionary = new Dictionary<string, string>();
        groupPriorityDictionary = new Dictionary<string, List<LevelConfig.GroupPriorityItem>>();
        groupRandomNameDictionary = new Dictionary<string, List<string>>();
        chunkDictionary = new Dictionary<string, Dictionary<string, List<Chunk>>>();
        chunkQueueDictionary = new Dictionary<string, Dictionary<string, Queue<Chunk>>>();
        runningTimeRandomNameList = new List<string>();
        changeSceneStyleMap = new Dictionary<string, Dictionary<string, string>>();

        // throw canyon.
        var styles = new List<LevelConfig.SceneStyle>();
        for (int i = 0; i < levelConfig.sceneStyleList.Count; i++)
        {
            if (levelConfig.sceneStyleList[i].sceneStyle != "Canyon")
            {
                styles.Add(levelConfig.sceneStyleList[i]);
            }
        }

        foreach (var item in styles)
        {
            this.totalStyle++;
            var groupNameDictionary = new Dictionary<string, List<Chunk>>();
            this.chunkDictionary.Add(item.sceneStyle, groupNameDictionary);
            var groupQueueDictionary = new Dictionary<string, Queue<Chunk>>();
            this.chunkQueueDictionary.Add(item.sceneStyle, groupQueueDictionary);
            var groupPriorityList = new List<LevelConfig.GroupPriorityItem>();
            var groupRandomNameList = new List<string>();
            var changeSceneStyleDictionary = new Dictionary<string, string>();
            this.groupPriorityDictionary.Add(item.sceneStyle, groupPriorityList);
            this.groupRandomNameDictionary.Add(item.sceneStyle, groupRandomNameList);
            this.changeSceneStyleMap.Add(item.sceneStyle, changeSceneStyleDictionary);

            foreach (var group in item.levelGroupList)
            {
                // A group with no prefabs is not registered at all, so drawing from it by name
                // would throw.
                if (group.levelPrefabList.Count == 0)
                {
                    continue;
                }
                if (group.groupType == LevelConfig.GroupType.Random)
                {
                    groupRandomNameList.Add(group.groupName);
                    runningTimeRandomNameList.Add(group.groupName);
                }
                else if (group.groupType == LevelConfig.GroupType.Priority)
                {
                    groupPriorityList.Add(new LevelConfig.GroupPriorityItem()
                    {
                        priority = group.priority,
                        groupName = group.groupName
                    });
                }
                else if (group.groupType == LevelConfig.GroupType.Treaure && !this.treasureGroupNameDictionary.ContainsKey(item.sceneStyle))
                {
                    this.treasureGroupNameDictionary.Add(item.sceneStyle, group.groupName);
                }
                else if (group.groupType == LevelConfig.GroupType.Change)
                {
                    changeSceneStyleDictionary.Add(
                        group.targetSceneStyle, group.groupName);
                }

                // Every non-empty group gets a source list and draw queue, whatever its type;
                // group names must be unique within a style, because Add throws on duplicates.
                var chunkList = new List<Chunk>();
                groupNameDictionary.Add(group.groupName, chunkList);

                var chunkQueue = new Queue<Chunk>();
                groupQueueDictionary.Add(group.groupName, chunkQueue);

                for (int i = 0; i < group.levelPrefabList.Count; ++i)
                {
                    var prefab = group.levelPrefabList[i];
                    if (prefab == null)
                    {
                        if (enableDebug)
                        {
                            Debug.LogError("Null Prefab");
                        }

                        continue;
                    }

                    if (useDynamicChunk)
                    {
                        chunkList.Add(prefab);
                    }
                    else
                    {
                        // Pooled mode preinstantiates one inactive instance per prefab entry,
                        // tagged with its style, so each list entry can appear on the track only
                        // once at a time.
                        var chunk = Instantiate(prefab);
                        chunk.prefabName = prefab.name;
                        chunk.markInUse = false;
                        chunk.gameObject.SetActive(false);
                        chunk.transform.SetParent(freeNode, false);
                        chunk.transform.localPosition = Vector3.zero;
                        chunk.transform.rotation = Quaternion.identity;
                        chunk.style = item.sceneStyle;
                        chunkList.Add(chunk);
                    }
                }
            }
        }

        // Orders each style's priority groups with GroupPriorityItem's own comparison;
        // ResetRandomGroupSequence enqueues them in this order.
        foreach (var item in groupPriorityDictionary)
        {
            item.Value.Sort();
        }

        ResetRandomSceneStyleSequence();
        currentSceneStyle = currentStyleSequence.Dequeue();
        levelConfig = null;
    }

    /// <summary>
    /// Refills the style queue from currentActiveStyle in array order only when it is empty, so
    /// styles cycle. With [A, B], start takes A; the first change takes B; the next refills A, B
    /// and takes A. Clearing the group sequence makes the next CurrentLevelGroup read rebuild
    /// groups for the new style.
    /// </summary>
    void ResetRandomSceneStyleSequence()
    {
        if (currentStyleSequence == null)
        {
            currentStyleSequence = new Queue<string>();
        }

        if (currentStyleSequence.Count == 0)
        {
            var activeStyles = currentActiveStyle;

            foreach (var item in activeStyles)
            {
                currentStyleSequence.Enqueue(item);
            }
        }

        if (currentStyleSequence.Count == 0)
        {
            return;
        }

        // currentSceneStyle will truly change now refreshing group sequence.
        if (currentGroupSequence != null)
        {
            currentGroupSequence.Clear();
        }
    }

    /// <summary>
    /// Rebuilds the group order for the current style: each Random group once in shuffled order,
    /// then each Priority group in sorted order. With random groups R1, R2 and priority P, the
    /// result is R1, R2, P or R2, R1, P. It does nothing when no style is set.
    /// </summary>
    void ResetRandomGroupSequence()
    {
        if (string.IsNullOrEmpty(currentSceneStyle))
        {
            return;
        }

        if (currentGroupSequence == null)
        {
            currentGroupSequence = new Queue<string>();
        }

        // Random Group
        var randomGroupNameList = groupRandomNameDictionary[currentSceneStyle];
        // runningTimeRandomNameList is a scratch copy; picking and removing from it draws without
        // replacement.
        runningTimeRandomNameList.Clear();
        runningTimeRandomNameList.AddRange(randomGroupNameList);
        for (int i = 0; i < randomGroupNameList.Count; i++)
        {
            int randomIndex = UnityEngine.Random.Range(0, runningTimeRandomNameList.Count);
            var item = runningTimeRandomNameList[randomIndex];
            runningTimeRandomNameList.Remove(item);
            currentGroupSequence.Enqueue(item);
        }

        // Priority Group
        var priorityGroupList = groupPriorityDictionary[currentSceneStyle];
        foreach (var item in priorityGroupList)
        {
            currentGroupSequence.Enqueue(item.groupName);
        }
    }

    /// <summary>
    /// Queues exactly one boss chunk. The first call picks at random and records its boss type from
    /// the first element point. Later calls exclude the current type, pick among the rest and take
    /// the first chunk of that type. With the two listed types this alternates: FireBoss, then
    /// WaterBoss, then FireBoss.
    /// </summary>
    void ResetBossChunkQueue(Queue<Chunk> chunkQueue, List<Chunk> sourceData)
    {
        if (enemyType == EnemySpawner.EnemyType.None)
        {
            int index = UnityEngine.Random.Range(0, sourceData.Count);
            chunkQueue.Enqueue(sourceData[index]);
            var enemySpawnPoint = sourceData[index].elementsPoints[0].GetComponent<EnemySpawnPoint>();
            enemyType = enemySpawnPoint.enemyType;
        }
        else
        {
            validEnemyType.Remove(enemyType);
            var newEnemyType = validEnemyType[UnityEngine.Random.Range(0, validEnemyType.Count)];
            for (int i = 0; i < sourceData.Count; ++i)
            {
                var chunk = sourceData[i];
                var enemySpawnPoint = chunk.elementsPoints[0].GetComponent<EnemySpawnPoint>();
                if (enemySpawnPoint.enemyType != newEnemyType)
                {
                    continue;
                }
                chunkQueue.Enqueue(chunk);
                break;
            }
            // The excluded type is re-added after choosing, so it is available for the call after
            // next.
            validEnemyType.Add(enemyType);
            enemyType = newEnemyType;
        }
    }

    /// <summary>
    /// Shuffles the source list into the queue by repeatedly taking a random remaining element. In
    /// pooled mode, instances marked in use are skipped, so the queue may stay empty when all of
    /// them are in use.
    /// </summary>
    void ResetChunkQueue(Queue<Chunk> chunkQueue, List<Chunk> sourceData)
    {
        if (chunkRandomPendingList == null)
        {
            chunkRandomPendingList = new List<Chunk>();
        }
        else
        {
            chunkRandomPendingList.Clear();
        }

        foreach (var item in sourceData)
        {
            if (item.markInUse && !useDynamicChunk)
            {
                continue;
            }
            chunkRandomPendingList.Add(item);
        }

        if (chunkRandomPendingList.Count == 0)
        {
            return;
        }

        while (chunkRandomPendingList.Count > 0)
        {
            int randomIndex = UnityEngine.Random.Range(0, chunkRandomPendingList.Count);
            var item = chunkRandomPendingList[randomIndex];
            chunkQueue.Enqueue(item);
            chunkRandomPendingList.RemoveAt(randomIndex);
        }
    }

    /// <summary>
    /// Collects chunks, starting with startChunk if it still exists, until the requested length is
    /// covered. Because the loop runs while distance is still positive, the total overshoots. For
    /// example, 90 requested with 40-long chunks takes three chunks (90, 50, 10, -30), or 120. It
    /// returns null if any draw fails.
    /// </summary>
    public Queue<Chunk> GenerateChunkQueue(float distance)
    {
        Queue<Chunk> chunkQueue = new Queue<Chunk>();
        if (startChunk)
        {
            chunkQueue.Enqueue(startChunk);
            distance -= startChunk.Distance;
        }

        while (distance > 0)
        {
            var chunk = useNewRandomMode ? GetChunk() : GetRandomOptimizatedPrefab();
            if (chunk == null)
            {
                if (enableDebug)
                {
                    Debug.LogError("No valid chunks");
                }
                return null;
            }
            distance -= chunk.Distance;
            var chunkToUse = useNewRandomMode ? chunk : GetFreeChunk(chunk.name);
            chunkQueue.Enqueue(chunkToUse);
        }
        return chunkQueue;
    }

    /// <summary>
    /// Takes one inactive instance of the named prefab from the legacy pool; returns null for an
    /// unknown name or an exhausted pool.
    /// </summary>
    public Chunk GetFreeChunk(string name)
    {
        Queue<Chunk> chunkQueue;

        if (!freeDictionary.TryGetValue(name, out chunkQueue))
        {
            Debug.Log("Invalid name " + name);
            return null;
        }

        if (chunkQueue.Count > 0)
        {
            return chunkQueue.Dequeue();
        }
        return null;
    }

    /// <summary>
    /// Deactivates the chunk, parks it at the origin under freeNode, detaches its splines and
    /// lowers remainingDistance. In legacy mode it is first returned to its prefab's free queue,
    /// and an unknown prefab name aborts the whole recycle. The start chunk is destroyed and
    /// cleared so it is never reused; in dynamic mode every chunk is destroyed.
    /// </summary>
    public void RecycleChunk(Chunk chunk)
    {
        if (enableDebug)
        {
            Debug.Log($"RecycleChunk {chunk.prefabName}", chunk);
        }
        if (!useNewRandomMode)
        {
            Queue<Chunk> chunkQueue;
            if (!freeDictionary.TryGetValue(chunk.prefabName, out chunkQueue))
            {
                if (enableDebug)
                {
                    Debug.Log("Invalid name " + chunk.prefabName);
                }
                return;
            }

            chunkQueue.Enqueue(chunk);

        }

        if (!useDynamicChunk)
        {
            recycledChunkQueue.Enqueue(chunk.name);
        }
        chunk.gameObject.SetActive(false);
        chunk.transform.SetParent(freeNode, false);
        chunk.transform.localPosition = Vector3.zero;
        chunk.transform.rotation = Quaternion.identity;
        CurvySplineHelper.DisconnectChunk(chunk);
        chunk.markInUse = false;
        remainingDistance -= chunk.Distance;

        if (chunk == startChunk)
        {
            Destroy(chunk.gameObject);
            startChunk = null;
        }
        else if (useDynamicChunk)
        {
            Destroy(chunk.gameObject);
        }
    }

    /// <summary>
    /// Called when the player triggers a chunk. It rebases element distances, moves the head chunk
    /// into pendingQueue and recycles pending chunks beyond pendingQueueCount. With
    /// pendingQueueCount 3, the fourth passed chunk pushes out the oldest. Endless and tutorial
    /// boss levels then top the track up to two chunks ahead.
    /// </summary>
    public void RecycleLastChunk(Chunk currentTriggeredChunk)
    {
        if (currentChunkQueue.Count == 0)
        {
            Debug.LogError("Chunk queue is empty");
            return;
        }
        triggeredChunkQueue.Enqueue(currentTriggeredChunk.name);



        if (levelType == LevelType.StoryMode)
        {
            RecalculateDistanceInStoryMode(currentTriggeredChunk);
        }
        else
        {
            // Endless levels rebase from the queue head before it is dequeued, so the player's
            // distance is measured from the chunk being left.
            RecalculateGameElementsDistance(currentChunkQueue.Peek());
        }

        var currentChunk = currentChunkQueue.Dequeue();
        pendingChunkLength += currentChunk.Distance;
        pendingQueue.Enqueue(currentChunk);
        if (currentTriggeredChunk.lastChunk)
        {
            currentTriggeredChunk.lastChunk.RecycleChunk();
        }
        if (enableDebug)
        {
            Debug.Log("Add chunk to pending queue.", currentChunk);
        }
        while (pendingQueue.Count > pendingQueueCount)
        {
            var chunk = pendingQueue.Dequeue();
            pendingChunkLength -= chunk.Distance;
            RecycleChunk(chunk);
        }

        // The Inspector-assigned intro chunk is removed once more than one chunk is pending,
        // unless ignoreDestroyIntroChunk is set.
        if (introChunk && pendingQueue.Count > 1 && !ignoreDestroyIntroChunk)
        {
            introChunk.RecycleChunk();
            Destroy(introChunk.gameObject);
        }

        // Story levels placed all their chunks in Start, so nothing more is generated, except for
        // the tutorial boss level.
        if (levelType == LevelType.StoryMode && !tutorialBossLevel)
        {
            return;
        }

        while (currentChunkQueue.Count < 2)
        {
            // Stops the loop when GenerateChunk neither added a chunk nor cleared an event, which
            // would otherwise repeat forever when no chunk is available.
            int countBefore = currentChunkQueue.Count;
            var eventBefore = PendingEvent;
            GenerateChunk();
            if (currentChunkQueue.Count == countBefore && PendingEvent == eventBefore)
            {
                break;
            }
        }
    }

    /// <summary>
    /// Returns the chunk at the head of the track without removing it, or null before the queue
    /// exists or when it is empty.
    /// </summary>
    public Chunk TryGetCurrentChunk()
    {
        if (currentChunkQueue != null && currentChunkQueue.Count > 0)
        {
            return currentChunkQueue.Peek();
        }

        return null;
    }

    /// <summary>
    /// Instantiates and places every configured story chunk in order. Element offsets start after
    /// the existing last chunk's length and grow by each chunk's length. Chunks are activated only
    /// after being positioned and linked.
    /// </summary>
    public void GenerateConfigWorld(IEnumerable<Chunk> storyModeConfig)
    {
        if (enableDebug)
            Debug.Log("GenerateWorld StoryModel");

        float tempDistance = lastChunk.distance; 
        float totalDistance = 0;
        foreach (var item in storyModeConfig)
        {
            var config = item;
            var chunk = CreateNewChunk(config);

            totalDistance += chunk.Distance;
            chunk.transform.SetParent(generatedNode);
            chunk.SetPosition(sceneStartNode.position, sceneStartNode.rotation);
            sceneStartNode.position = chunk.endNode.position;
            sceneStartNode.rotation = chunk.endNode.rotation;
            chunk.Init(lastChunk);
            chunk.AddGameElementDistance(tempDistance);
            chunk.PushSpawnPointToController();
            chunk.gameObject.SetActive(true);
            lastChunk = chunk;
            tempDistance += chunk.distance;
            currentChunkQueue.Enqueue(chunk);
        }
        remainingDistance += totalDistance;
    }

    /// <summary>
    /// debug 专用，在只有一个切片情况下，由于没有连接，PlayerController中计算得距离会不准，根据Spline重新计算玩家的位置
    /// </summary>
    public void ResetPlayerDistance()
    {
        if (currentChunk == null)
        {
            return;
        }
        float distance;
        var playerController = PlayerController.Instance;
        int splineIndex;
        // The next chunk's start spline is added to nextSplines only for the nearest-spline search
        // and removed right after, so the chunk's own list is left unchanged.
        CurvySpline nextSpline = currentChunk.nextChunk ? currentChunk.nextChunk.startSpline : null;
        if (nextSpline)
        {
            currentChunk.nextSplines.Add(nextSpline);
        }
        CurvySplineHelper.GetNeanestSpline(playerController.transform.position, currentChunk.startSpline, currentChunk.nextSplines, out splineIndex, out distance);
        if (nextSpline)
        {
            currentChunk.nextSplines.Remove(nextSpline);
        }
        if (enableDebug)
        {
            Debug.LogFormat("Player Distance update from {0} to {1}", playerController.calculatedDistance, distance);
        }
        playerController.calculatedDistance = distance;
    }

    /// <summary>
    /// Pairs a chunk with a component count; CompareTo orders by that count, so sorting a list puts
    /// the lowest counts first.
    /// </summary>
    public class DebugInfo : IComparable<DebugInfo>
    {
        public Chunk chunk;
        public int componentCount;
        public int CompareTo(DebugInfo other)
        {
            return componentCount.CompareTo(other.componentCount);
        }
    }

    /// <summary>
    /// Legacy pool entry: the prefab, its roll weight and how many instances Awake preinstantiates.
    /// </summary>
    [Serializable]
    public class ChunkConfig
    {
        public Chunk prefab;
        /// <summary>
        /// A solo config is returned by every GetRandomChunkConfig call; if several are marked, the
        /// last one in chunkConfigs wins.
        /// </summary>
        public bool solo;
        public float probabilityWeight = 1f;
        public int preloadNumber = 20;
        /// <summary>
        /// Cumulative upper bound in the range 0 to 1, computed in Awake from the weights.
        /// </summary>
        internal float normalizedProbability;
    }

    /// <summary>
    /// Event served by the next GenerateChunk call in the new mode; None means a normal group chunk
    /// is drawn.
    /// </summary>
    public enum ActionEvent
    {
        None,
        ChangeStyle,
        Treasure,
        Boss,
    }

    public enum LevelType
    {
        Endless,
        StoryMode,
    }
}
