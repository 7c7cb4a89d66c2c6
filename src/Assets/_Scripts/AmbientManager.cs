using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds the scene's ambient settings and switches between them (sky box triggers), and holds back
/// chunks' prefab lightmaps while new chunks are being built, applying them at the end of the frame.
/// </summary>
public class AmbientManager : MonoBehaviour
{
    private static AmbientManager instance;

    public static AmbientManager Instance
    {
        get
        {
            if (!instance)
            {
                instance = FindObjectOfType(typeof(AmbientManager)) as AmbientManager;
            }
            return instance;
        }
    }

    public AmbientSetting[] settings;

    public AmbientSetting CurrentSetting { get; private set; }

    private readonly List<PrefabLightmapData> pendingLightmapData = new List<PrefabLightmapData>();

    /// <summary>While set, prefab lightmaps are queued; they are applied in LateUpdate, which unlocks.</summary>
    public bool LightMapDataLocked { get; set; }

    void Awake()
    {
        instance = this;
    }

    void OnDestroy()
    {
        if (instance == this)
        {
            instance = null;
        }
    }

    public void PendingPrefabLightMapData(PrefabLightmapData data)
    {
        if (data != null && !pendingLightmapData.Contains(data))
        {
            pendingLightmapData.Add(data);
        }
    }

    void LateUpdate()
    {
        if (!LightMapDataLocked)
        {
            return;
        }
        LightMapDataLocked = false;
        var pending = pendingLightmapData.ToArray();
        pendingLightmapData.Clear();
        foreach (var data in pending)
        {
            if (data != null)
            {
                data.ApplyRendererInfo();
            }
        }
    }

    /// <summary>Switches to the setting of that name; the RenderController takes it.</summary>
    public void ChangeAmbientSetting(string settingName)
    {
        if (settings == null)
        {
            return;
        }
        foreach (var setting in settings)
        {
            if (setting != null && setting.name == settingName)
            {
                CurrentSetting = setting;
                var renderController = RenderController.Instance;
                if (renderController)
                {
                    renderController.ambientSetting = setting;
                }
                return;
            }
        }
        Debug.LogWarningFormat("AmbientManager: no ambient setting named {0}", settingName);
    }
}
