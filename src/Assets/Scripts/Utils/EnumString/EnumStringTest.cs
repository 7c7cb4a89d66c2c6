/*
 * Logs the inspector-chosen stepType string from the context menu.
 */
using UnityEngine;

public class EnumStringTest : MonoBehaviour
{
    [EnumString(typeof(GuideStageType))]
    public string stepType;

    [ContextMenu("Log")]
    void Log()
    {
        Debug.Log(stepType);
    }
}
