/*
 * Fetches the server configuration JSON from the CDN and, when it downloads and parses, installs
 * it as MasterServer's current config. Download errors, empty text and parse exceptions are only
 * logged, and the existing config stays in place. In every case the task ends with progress 1 and
 * IsDone true.
 */
using Gravity;
using Gravity.IxvoVia;
using Gravity.Platform;
using System.Collections;
using UnityEngine;

public class DownloadConfigTask : MonoBehaviour, ITask
{
	private static readonly Gravity.ILogger logger = new UnityLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

	/// <summary>
	/// Appended to MasterServer.cdnUrl with a slash to form the download URL.
	/// </summary>
	public string configUri = "ixvovia/config/serverConfig.json";

	private float progress;
	private bool done;

	public float Progress
	{
		get
		{
			return progress;
		}
	}

	public bool IsDone
	{
		get { return done; }
	}

	public void StartTask()
	{
		StartCoroutine(DoWork());
	}

	IEnumerator DoWork()
	{
		var url = string.Format("{0}/{1}", MasterServer.Instance.cdnUrl, configUri);
		logger.Info("Download config from {0}", url);
		var www = new WWW(url);
		yield return www;
		MasterServer.Config config = null;
		if (string.IsNullOrEmpty(www.error))
		{
			var json = www.text;
			if (string.IsNullOrEmpty(json))
			{
				logger.Warn("Invalid config.");
			}
			else
			{
				try
				{
					config = json.FromJson<MasterServer.Config>();
				}
				catch (System.Exception)
				{
					logger.Error("Invalid config.");
				}
			}
		}
		else
		{
			logger.Warn("Failed to download config.");
		}
		// The fallback is whatever currentConfig already holds, such as the empty Config that
		// MasterServer creates in Awake.
		if (config == null)
		{
			// use default config
		}
		else
		{
			logger.Info("Download config success. config={0}", config.ToJson());
			MasterServer.Instance.currentConfig = config;
		}
		progress = 1f;
		done = true;
	}
}
