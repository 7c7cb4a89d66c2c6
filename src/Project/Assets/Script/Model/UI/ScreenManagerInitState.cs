/*
 * One frame after start, replays the recorded menu path from GameDataManager into ScreenManager,
 * then reopens the recorded message box if one is named.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ScreenManagerInitState : MonoBehaviour
{

    IEnumerator Start()
    {
        //等待系统初始化
        yield return null;

        var sm = ScreenManager.Instance;

        var menuRecord = GameDataManager.GetInstance().OpenMenuRecord;

        // Nothing is replayed without a record or with an empty list. EnterMenuList removes an
        // entry from this same list.
        if (menuRecord == null || menuRecord.MenuPanels.Count == 0)
        {
            yield break;
        }

        sm.EnterMenuList(menuRecord.MenuPanels);

        // add messageboxmanager
        if (!string.IsNullOrEmpty(menuRecord.MessageBox))
        {
            MessageBoxManager.Instance.Open(menuRecord.MessageBox, new MessageBoxManager.MessageBoxArgs());
        }
    }

}
