/*
 * Shows exactly one randomly picked child of this object and hides the rest, on Awake and again
 * whenever Init is called.
 */
using UnityEngine;

public class AppearanceController : MonoBehaviour {
    void Awake()
    {
        Init();
    }

    public void Init()
    {
        int index = UnityEngine.Random.Range(0, transform.childCount);

        for (int i = 0; i < transform.childCount; i++)
        {
            GameObject child = transform.GetChild(i).gameObject;

            if (i == index)
                child.SetActive(true);
            else
                child.SetActive(false);
        }
    }
}
