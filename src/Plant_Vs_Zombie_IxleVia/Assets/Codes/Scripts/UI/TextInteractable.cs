/*
 * Keeps this object's Text color in step with a Selectable's interactable flag, switching between
 * NoramlColor and DisableColor.
 */
using UnityEngine;
using UnityEngine.UI;

public class TextInteractable : MonoBehaviour
{
    private enum TextColorState {
        Normal,Disable
    }

    public Color NoramlColor;
    public Color DisableColor;
    public Selectable targetButton;

    private Text targetText;
    /// <summary>
    /// Starts as Normal, so a button that is interactable from the start keeps the Text's own
    /// color. Update repaints only when the flag disagrees with this cached state, which skips the
    /// color write on unchanged frames.
    /// </summary>
    private TextColorState currentState = TextColorState.Normal;

    private void Start()
    {
        targetText = GetComponent<Text>();
    }

    private void Update()
    {
        if (targetButton.interactable == true && currentState == TextColorState.Normal)
        {
            return;
        }
        if(targetButton.interactable == false && currentState == TextColorState.Disable)
        {
            return;
        }
        if (targetButton.interactable)
        {
            targetText.color = NoramlColor;
            currentState = TextColorState.Normal;
        }
        else
        {
            targetText.color = DisableColor;
            currentState = TextColorState.Disable;
        }

    }
}
