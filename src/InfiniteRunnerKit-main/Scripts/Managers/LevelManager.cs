/*
 * Tracks the scene's level manager and reports level start and failure. Awake records the instance
 * and, in endless mode, calls DCLevels.begin. LevelFail reports the reason and exits the level
 * through ServiceProviderManager with a label for the current mode.
 */
using System;
using System.Security.Cryptography;

using UnityEngine;
using UnityEngine.Events;

using Gravity.IxvoVia;
using Gravity.Platform;


public class LevelManager : MonoBehaviour
{

    public  LevelType levelType;
    internal BrokenRoad currentBrokenRoad;
    float timeRef;

    

    static LevelManager instance;
    public static LevelManager Instance
    {
        get
        {
            // doOnce limits the scene search to one attempt until OnDisable resets both fields, so
            // a missing manager is not searched for on every access.
            if (!instance && !doOnce)
            {
                instance = (LevelManager)FindObjectOfType(typeof(LevelManager));
                doOnce = true;
            }

            return instance;
        }
    }

    static bool doOnce = false;
    void Awake()
    {
        instance = this;
        GameDataManager gameDataManager = GameDataManager.GetInstance();
        if (gameDataManager.statisticData.levelModel == GameLevelModeType.EndlessMode)
        {
            DCLevels.begin(" EndlessLevel");
        }
        timeRef = Time.realtimeSinceStartup;
    }


    private void OnDisable()
    {
        instance = null;
        doOnce = false;
    }

    public void LevelFail(string reason)
    {
        GameDataManager gameDataManager = GameDataManager.GetInstance();
        if(gameDataManager.statisticData.levelModel == GameLevelModeType.EndlessMode)
        {
            DCLevels.fail(" EndlessLevel", reason);

            ServiceProviderManager.Instance.ExitLevel("EndlessMode", false);
        }
        else if(gameDataManager.statisticData.levelModel == GameLevelModeType.StoryMode)
        {
            // Story levels are labelled by the selected node id, e.g. node 12 gives "12" and
            // "StoryMode_12"; other modes report nothing.
            String nodeIndexString = GameStateManager.Instance.SelectedLevelNode.NodeId.ToString();

            DCLevels.fail(nodeIndexString, reason);

            ServiceProviderManager.Instance.ExitLevel("StoryMode_" + nodeIndexString, false);
        }
    }
}
