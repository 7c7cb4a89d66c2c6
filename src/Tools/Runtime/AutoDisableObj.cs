/*
 * Deactivates every listed object durration seconds after this component is enabled, and uses its
 * own GameObject when the list is empty.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AutoDisableObj : MonoBehaviour
{
    public float durration;
    public List<GameObject> objs;

    void OnEnable()
    {
        if (objs.Count < 1)
        {
            // The object is added permanently, so later enables reuse it.
            objs.Add(gameObject);
        }

        StartCoroutine(Delay());
    }

    IEnumerator Delay()
    {
        yield return new WaitForSeconds(durration);

        foreach (var item in objs)
        {
            item.SetActive(false);
        }
    }
}
