// The "SceneLoader" scene as the Unity project held it, built in code: the loading screen that SceneLoaderManager
// opens between two scenes. SceneLoader.Start reads GameDataManager.nextSceneName and loads that scene.
using UnityEngine;

namespace IxvoVia.Host
{
    public static class SceneLoaderScene
    {
        public const string Name = "SceneLoader";

        public static void Build()
        {
            BuildLoader();
        }

        // Its serialized fields keep their defaults (tipsPictureCount 4, offset 0.1, sceneActivation on).
        static void BuildLoader()
        {
            var loader = new GameObject("SceneLoader");
            loader.SetActive(false);
            loader.AddComponent<SceneLoader>();
            loader.SetActive(true);
        }
    }
}
