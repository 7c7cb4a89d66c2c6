/*
 * Shows recent gestures for debugging. It listens to the TouchInput on the same object, logs each
 * gesture name, keeps a short rolling list and publishes it as a comma-separated bindable
 * Instructions string. It registers with BindingManager under "TouchInputDebug" in Start and
 * unregisters in OnDestroy.
 */
using System.Collections.Generic;
using System.Text;
using Gravity.DataBinding;
using UnityEngine;

public class TouchInputDebug : BindableMonoBehaviour
{
    TouchInput touchInput;
    List<string> instructionList;
    string instructions;
    StringBuilder sb;
    public int maxInstructionNumber = 8;

    public string Instructions
    {
        get { return instructions; }
        set
        {
            SetProperty(ref instructions, value, "Instructions");
        }
    }

    void Start()
    {
        sb = new StringBuilder();
        instructionList = new List<string>();
        // A TouchInput must sit on the same game object, as the subscriptions below use it
        // directly.
        touchInput = GetComponent<TouchInput>();

        touchInput.OnSwipe += touchInput_OnSwipe;
        touchInput.OnSingleTap += touchInput_OnSingleTap;
        touchInput.OnDoubleTap += touchInput_OnDoubleTap;

        BindingManager manager = BindingManager.Instance;
        manager.AddSource(this, "TouchInputDebug");
    }

    void OnDestroy()
    {
        BindingManager manager = BindingManager.Instance;
        if (manager != null)
        {
            manager.RemoveSource(this);
        }
    }

    void touchInput_OnDoubleTap()
    {
        SetInstruction("DoubleTap");
    }

    void touchInput_OnSingleTap()
    {
        SetInstruction("SingleTap");
    }

    void touchInput_OnSwipe(TouchInput.SwipeDirection direction)
    {
        SetInstruction(direction.ToString());
    }

    void SetInstruction(string instruction)
    {
        // Trimming runs before the add and uses greater-than, so the list holds one more than the
        // limit. For example, with 8, a list of 9 drops its oldest entry and goes back to 9.
        if (instructionList.Count > maxInstructionNumber)
        {
            instructionList.RemoveAt(0);
        }

        instructionList.Add(instruction);
        Debug.Log(instruction);

        // The builder is reused by resetting its length instead of allocating a new one each time.
        sb.Length = 0;

        for (int i = 0; i < instructionList.Count; i++)
        {
            if (i != 0)
                sb.Append(", ");

            sb.Append(instructionList[i]);
        }

        // The whole list is rebuilt and published on every gesture, so bound views always show the
        // full window.
        Instructions = sb.ToString();
    }
}
