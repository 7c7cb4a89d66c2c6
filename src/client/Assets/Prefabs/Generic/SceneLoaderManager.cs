/*
 * Starts a scene change by storing the target in the game data, then either opens the scene named
 * SceneLoader or loads the target directly and frees unused memory.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

public class SceneLoaderManager
{
    public static bool isUseAsyn = true;

    public static void LoadScene(string sceneName)
    {
        if (string.IsNullOrEmpty(sceneName) || GameDataManager.GetInstance() == null)
        {
            return;
        }


        GameDataManager.GetInstance().nextSceneName = sceneName;
        if (isUseAsyn)
        {
            SceneManager.LoadScene("SceneLoader");
        }
        else
        {
            SceneManager.LoadScene(sceneName);
            Resources.UnloadUnusedAssets();
            System.GC.Collect();
        }
    }
}
