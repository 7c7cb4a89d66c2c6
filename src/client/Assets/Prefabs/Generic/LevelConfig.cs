/*
 * Builds an editor-side catalogue of chunk prefabs grouped first by scene style and then by group.
 * LoadFileName takes one prefab and its metadata, finds or creates the style entry named after its
 * ChunkStyle and the group entry named after its ChunkGroup, sets a new group's type and priority
 * from that group, and appends the prefab's Chunk component and its name. GetFileNameByType reads
 * one path level below the chunk folder by position.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Gravity.IxvoVia;
using PolyNav;

public class LevelConfig : ScriptableObject {
    public enum TargetPathType
    {
        SceneStyle=0,
        LevelGroup,
        Level
    };

    public enum GroupType
    {
        Random,
        Priority,
        Treaure,
        Change,
        Boss,
        BossChunk,
    }

    [System.Serializable]
    public class LevelGroup
    {
        public string groupName;
        public GroupType groupType;
        public int priority;
        public List<Chunk> levelPrefabList = new List<Chunk>();
        public List<string> chunkNameList = new List<string>();
        public string targetSceneStyle;
    }

    public class GroupPriorityItem : IComparable<GroupPriorityItem>
    {
        public int priority;
        public string groupName;

        /// <summary>
        /// Compares in reverse so that sorting puts the highest priority first; equal priorities
        /// compare as 0.
        /// </summary>
        public int CompareTo(GroupPriorityItem obj)
        {
            if (priority < obj.priority)
                return 1;
            else if (priority > obj.priority)
                return -1;

            return 0;
        }
    }

    [System.Serializable]
    public class SceneStyle
    {
        public string sceneStyle;
        public GameObject skyBoxPrefab;
        public List<LevelGroup> levelGroupList = new List<LevelGroup>();
    }

    public const string ConfigPath = "Assets/Prefabs/LevelConfig/LevelConfig.asset";
    public const string BakePrefabPath = "Assets/Prefabs/LevelConfig/Resources/";
    public const string PrefabPath = "Assets/Prefabs/Chunk/";

    public const string FeverGroupName = "GroupFever";
    public const string TreasueGroupName = "GroupChest";

    public List<SceneStyle> sceneStyleList = new List<SceneStyle>();

    public static string GetFileNameByType(string prefabPath, TargetPathType pathType)
    {
        // Replacing with null removes PrefabPath; for Assets/Prefabs/Chunk/S/G/L.prefab the split
        // gives S, G and L.prefab, so Level returns the file name with its extension.
        string targetPath = prefabPath.Replace(PrefabPath, null);
        string[] fileInfo = targetPath.Split('/');

        // Throws when the path has fewer levels than pathType asks for.
        return fileInfo[(int)pathType];
    }
    
    public void LoadFileName(string pathName, GameObject prefabInstance, EndlessChunkMetaData metaData)
    {
        string sceneStyle = ((ChunkStyle)metaData.chunkStyle).ToString();

        if(sceneStyleList == null)
        {
            sceneStyleList = new List<SceneStyle>();
        }
        // Styles and groups are matched by name, so the first prefab of a style or group creates
        // the entry and later ones reuse it.
        var targetSceneStyle = sceneStyleList.Find(x => x.sceneStyle == sceneStyle);

        if(targetSceneStyle == null)
        {
            targetSceneStyle = new LevelConfig.SceneStyle();
            targetSceneStyle.sceneStyle = sceneStyle;
            sceneStyleList.Add(targetSceneStyle);
        }
        
        var levelGroupList = targetSceneStyle.levelGroupList;

        if (levelGroupList == null)
        {
            levelGroupList = targetSceneStyle.levelGroupList = new List<LevelConfig.LevelGroup>();
        }

        string levelGroup = ((ChunkGroup)metaData.chunkGroup).ToString();
        var targetLevelGroup = levelGroupList.Find(x => x.groupName == levelGroup);
        if (targetLevelGroup == null)
        {
            targetLevelGroup = new LevelConfig.LevelGroup();
            targetLevelGroup.groupName = levelGroup;

            // Type and priority are set only when a group entry is created; later prefabs of the
            // same group leave them unchanged.
            if (metaData.chunkGroup == ChunkGroup.GroupFever)
            {
                targetLevelGroup.groupType = GroupType.Priority;
                targetLevelGroup.priority = 1;
            }
            else if (metaData.chunkGroup == ChunkGroup.GroupChest)
            {
                targetLevelGroup.priority = 0;
                targetLevelGroup.groupType = GroupType.Treaure;
            }
            else if (metaData.chunkGroup == ChunkGroup.GroupSceneChange)
            {
                // Because the entry takes the prefab name, the lookup by enum name above never
                // finds it again, so each scene-change prefab gets its own group.
                targetLevelGroup.groupName = prefabInstance.name;
                // The name is split at the character 2: for A2B the target style is B, and a name
                // without that character throws on styleInfo[1].
                string[] styleInfo = prefabInstance.name.Split('2');

                targetLevelGroup.groupType = GroupType.Change;
                targetLevelGroup.targetSceneStyle = styleInfo[1];
            }
            else if (metaData.chunkGroup == ChunkGroup.GroupBoss)
            {
                targetLevelGroup.groupType = GroupType.Boss;
            }
            else if (metaData.chunkGroup == ChunkGroup.GroupBossChunk)
            {
                targetLevelGroup.groupType = GroupType.BossChunk;
            }
            else
            {
                targetLevelGroup.groupType = GroupType.Random;
            }

            levelGroupList.Add(targetLevelGroup);
        }

        var fileName = pathName;

        var targetLevelFile = targetLevelGroup.levelPrefabList;

        if (targetLevelFile == null)
        {
            targetLevelFile = new List<Chunk>();
        }

        var metaDataInfo = prefabInstance.GetComponent<Chunk>();

        // Entries created above stay in the config even when this prefab is rejected here.
        if(metaDataInfo == null)
        {
            Debug.LogErrorFormat("Invalid Chunk Prefab in path {0}", pathName);
            return;
        }

        targetLevelFile.Add(metaDataInfo);
        targetLevelGroup.chunkNameList.Add(metaDataInfo.name);

        Debug.LogFormat("{0}  {1}  {2}", sceneStyle, levelGroup, fileName);
    }

    
    public static void BakeChunk(Chunk sourceData)
    {
    }
}
