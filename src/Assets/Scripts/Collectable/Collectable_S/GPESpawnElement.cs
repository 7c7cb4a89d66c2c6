/*
 * On a spawn group child, replaces the spawn point's item type for that child.
 */
using UnityEngine;

public class GPESpawnElement : MonoBehaviour
{
    public CollectableGPEType overrideType;
}
