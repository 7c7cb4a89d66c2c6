/*
 * On-screen IMGUI window for trying the clipboard. Copy sends the text field to SystemUtility, and
 * Paste requests the clipboard and writes the reply into content.
 */
using UnityEngine;
using Gravity.Platform;

public class SystemUtilityDebug : MonoBehaviour {

    public string content;
    public int windowID;
    public Rect windowRect = new Rect(10, 10, 500, 500);

    private void OnGUI()
    {
        GUILayout.Window(windowID, windowRect, DebugWindow, "System Utility Debug");
    }

    private void DebugWindow(int id)
    {
        GUILayout.BeginHorizontal();
        GUILayout.Label("Content", GUILayout.Width(100));
        content = GUILayout.TextField(content);
        GUILayout.EndHorizontal();

        GUILayout.BeginHorizontal();
        GUILayout.Label("Clipboard", GUILayout.Width(100));
        if(GUILayout.Button("Copy"))
        {
            SystemUtility.Instance.SetClipboard(content);
        }
        if(GUILayout.Button("Paste"))
        {
            // The reply may arrive after this frame; the text field shows it on the next OnGUI
            // pass.
            SystemUtility.Instance.GetClipboard(x =>
            {
                content = x;
            });
        }
        GUILayout.EndHorizontal();
        
        GUI.DragWindow();
    }
}
