/*
 * Turns obj on when ConfigLoader reports that loading has finished, and listens only while this
 * component is enabled.
 */
using UnityEngine;

public class 测试脚本 : MonoBehaviour
{
    public GameObject obj;

    void OnEnable()
    {
        ConfigLoader.ConfigLoadFinish += ConfigLoadFinish;
    }

    void ConfigLoadFinish()
    {
        obj.SetActive(true);
    }

    void OnDisable()
    {
        ConfigLoader.ConfigLoadFinish -= ConfigLoadFinish;
    }
}
