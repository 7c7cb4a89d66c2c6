using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Prints a CanvasData onto the map: an instance of each node's prefab at its place under this object,
/// telling ObjectCreated for each instance and ObjectDestroyed when it is taken away again.
/// </summary>
public class CanvasPrinter : MonoBehaviour
{
    public class ObjectEventArgs
    {
        public CanvasData.Node node;
        public GameObject instance;
    }

    public CanvasData data;

    public event Action<ObjectEventArgs> ObjectCreated;

    public event Action<ObjectEventArgs> ObjectDestroyed;

    private readonly List<ObjectEventArgs> printed = new List<ObjectEventArgs>();

    private bool isPrinted;

    private void Update()
    {
        // printed on the first frame, after the listeners have subscribed in their Start
        if (!isPrinted)
        {
            Print();
        }
    }

    private void OnDestroy()
    {
        Clear();
    }

    public void Print()
    {
        Clear();
        isPrinted = true;
        if (data == null)
        {
            return;
        }

        foreach (var node in data.nodeList)
        {
            if (node == null || node.prefab == null)
            {
                continue;
            }

            var instance = Instantiate(node.prefab) as GameObject;
            instance.transform.SetParent(transform, false);
            instance.transform.localPosition = new Vector3(node.anchoredPosition.x, node.anchoredPosition.y, 0f);

            var args = new ObjectEventArgs { node = node, instance = instance };
            printed.Add(args);
            if (ObjectCreated != null)
            {
                ObjectCreated(args);
            }
        }
    }

    public void Clear()
    {
        foreach (var args in printed)
        {
            if (ObjectDestroyed != null)
            {
                ObjectDestroyed(args);
            }

            if (args.instance)
            {
                Destroy(args.instance);
            }
        }

        printed.Clear();
    }
}
