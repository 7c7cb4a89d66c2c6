/*
 * Sets a renderer's sorting layer once in Start, using this object's own Renderer when none is
 * assigned.
 */
using UnityEngine;

public class RendererSortingOrder : MonoBehaviour {
    public Renderer trailRenderer;
    [SortingLayer]
    public int sortinglayer;

    void Start()
    {
        if (trailRenderer == null)
        {
            trailRenderer = GetComponent<Renderer>();
        }
        if (trailRenderer != null)
        {
            trailRenderer.sortingLayerID = sortinglayer;
        }
    }
}
