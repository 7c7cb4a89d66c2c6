/*
 * Holds the CDN base URL and the current server Config for the loading tasks, reachable through a
 * static instance that is looked up lazily.
 */
using UnityEngine;

public class MasterServer : MonoBehaviour
{
	public class Config
	{
		public bool enableGameServer;
		public string gameServer;
		public int gameServerPort;

		public bool enablePatchServer;

		public int[] patchVersions;
	}

	public string cdnUrl;

	// server config
	internal Config currentConfig;
	
	static MasterServer instance;

	public static MasterServer Instance
	{
		get
		{
            // If Awake has not run or OnDisable cleared the field, the scene is searched. Null is
            // returned when no instance exists.
            if (!instance)
            {
                instance = FindObjectOfType(typeof(MasterServer)) as MasterServer;

                if (!instance)
                {
                    Debug.Log("Can not find MasterServer instance");
                }
            }

			return instance;
		}
	}

	// Use this for initialization
	void Awake()
	{
		instance = this;
		// Starts with an empty Config, all flags false, which DownloadConfigTask may replace.
		currentConfig = new Config();
	}

	void OnDisable()
	{
		instance = null;
	}
}
