/*
 * Merges a prefab's own baked lightmap textures into the scene's global lightmap list and works
 * out the global slot for each stored renderer entry. InitPrefabLightmapData hands the work to
 * AmbientManager while that manager reports its lightmap data as locked. Otherwise it applies the
 * data at once.
 */
using UnityEngine;
using System.Collections.Generic;

public class PrefabLightmapData : MonoBehaviour {
    [System.Serializable]
    private struct RendererInfo {
        public Renderer renderer;
        public int lightmapIndex;
        public Vector4 lightmapOffsetScale;
    }

    [SerializeField]
    private RendererInfo[] rendererInfos;

    [SerializeField]
    private Texture2D[] localLightmaps;

    [SerializeField]
    private Object lightmapSnapshot;

    public void InitPrefabLightmapData() {
        if (AmbientManager.Instance && AmbientManager.Instance.LightMapDataLocked) {
            AmbientManager.Instance.PendingPrefabLightMapData(this);
	    return;
        }
        ApplyRendererInfo();
    }

    public void ApplyRendererInfo() {
        if (rendererInfos.Length == 0) {
            return;
        }

        LightmapData[] lightmapArray = LightmapSettings.lightmaps;
        List<LightmapData> localLightmapDataList = null;
        // Maps a position in localLightmaps to a position in the global array. Textures already
        // present, matched by reference on lightmapFar, reuse their slot. Example: three scene
        // lightmaps, with local A found at slot 1 and B new, give {0:1, 1:3} and four lightmaps in
        // total.
        Dictionary<int, int> newLightmapMap = new Dictionary<int, int>();

        for (int i = 0; i < localLightmaps.Length; ++i) {
            Texture2D localLightMap = localLightmaps[i];
            int lightMapIndex = System.Array.FindIndex(lightmapArray, x => x.lightmapFar == localLightMap);
            if (lightMapIndex == -1) {
                LightmapData localLightMapData = new LightmapData();
                localLightMapData.lightmapFar = localLightMap;

                // The global array is copied once, on the first texture that must be appended, so
                // the scene's lightmaps are only reassigned when something was added.
                if (localLightmapDataList == null) {
                    localLightmapDataList = new List<LightmapData>();
                    localLightmapDataList.AddRange(lightmapArray);
                }

                localLightmapDataList.Add(localLightMapData);
                newLightmapMap.Add(i, localLightmapDataList.Count - 1);
            } else {
                newLightmapMap.Add(i, lightMapIndex);
            }
        }

        if (localLightmapDataList != null) {
            LightmapSettings.lightmaps = localLightmapDataList.ToArray();
        }

        for (int i = 0; i < rendererInfos.Length; ++i) {
            RendererInfo info = rendererInfos[i];
            if (info.lightmapIndex == 65534) {
                info.renderer.lightmapIndex = info.lightmapIndex;
                continue;
            }

            // A lightmapIndex with no entry in the map throws KeyNotFoundException.
            int index = newLightmapMap[info.lightmapIndex];
        }
    }
}
