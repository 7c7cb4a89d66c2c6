/*
 * Tags a chunk with its style, group and instance ID.
 */
using UnityEngine;
using Gravity.IxvoVia;

public class EndlessChunkMetaData : MonoBehaviour {
    public bool isEndlessChunk = false;
    public ChunkStyle chunkStyle;
    public ChunkGroup chunkGroup;

    public string instanceID;


}
