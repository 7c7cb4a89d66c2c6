/*
 * Turns on the models of the first index groups and turns off the rest: index 2 enables groups 0
 * and 1, and index 0 disables all. Null groups are skipped.
 */
using System;
using UnityEngine;

public class CharacteristicsController : MonoBehaviour
{
    private const int indexOffset = 1;
    [Serializable]
    public class ConfigData
    {
        public GameObject[] models;
    }
    public ConfigData[] configData;

    public void SetEnableCharacteristics(int index)
    {
        index--;
        for (int i = 0; i < configData.Length; i ++)
        {
            var data = configData[i];
            if(data == null) continue;
            foreach (var model in data.models)
            {
                model.SetActive(i <= index);
            }
        }
    }
}
