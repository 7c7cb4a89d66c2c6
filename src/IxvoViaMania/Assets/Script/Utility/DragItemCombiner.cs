/*
 * Holds drag-related references and a list of GameObjects it destroys when disabled. Each enable
 * starts a fresh objList; disabling destroys every listed object and leaves the list null until
 * the next enable.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Gravity.IxvoVia;

public class DragItemCombiner : MonoBehaviour {


    public Vector3 dragScaleVector;

    public RectTransform dragItemCanvas;

    public RectTransform stayItemCanvas;

    public RectTransform trash;

    public bool useZoomHandler;

    public List<GameObject> objList;

    void OnEnable()
    {
        objList = new List<GameObject>();
        
    }

    public void OnDisable()
    {        
        if (objList != null)
        {
            GameObject removeObj = null;
            // Each object is taken off the front before it is destroyed, so the list is empty when
            // the loop ends.
            while (objList.Count > 0)
            {
                removeObj = objList[0];
                objList.RemoveAt(0);
                Destroy(removeObj);

            }
            removeObj = null;
        }
        // The list stays null until the next OnEnable creates a new one.
        objList = null;
    }
}
