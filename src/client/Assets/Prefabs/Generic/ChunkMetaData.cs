/*
 * Lists the chunk group categories and gives a chunk a distance group name and a scene effect
 * object.
 */
using UnityEngine;
using System;

[Serializable]
public enum ChunkGroup
{
    GroupChoiceOne,
    GroupLongGround,
    GroupBreathTime,
    GroupRing,
    GroupHell,
    GroupHelper,
    GroupFever,
    GroupChest,
    GroupSceneChange,
    GroupBoss,
    GroupBossChunk,

    GroupSelfDone,
};

public class ChunkMetaData : MonoBehaviour {
    public string distanceGroup;
    public GameObject sceneEffect;
}
