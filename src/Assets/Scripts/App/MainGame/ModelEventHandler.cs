/*
 * Fires pointerClickTrigger on the Animator when the object is clicked. For roles, a click sets a
 * latch that blocks further triggers until LateUpdate sees the Animator leave a state tagged with
 * the custom manager's ClickRoleTagHash. Non-role objects trigger on every click.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class ModelEventHandler : MonoBehaviour, IPointerClickHandler
{
    public string pointerClickTrigger;
    public Animator animator;
    public int layerIndex;
    public bool enableDebug;

    public bool isRole = true;

    private ScreenManager screenManager;
    private CharacterCustomManager ccm;

    private AnimatorStateInfo stateInfo;
    private int preStateTag;
    private bool isClick;

    private void OnEnable()
    {
        ccm = CharacterCustomManager.GetInstance();
        screenManager = ScreenManager.Instance;

        // Re-enabling the object clears the latch, so a click that was cut off by disabling does
        // not keep the role blocked.
        isClick = false;
    }

    private void LateUpdate()
    {
        if (isRole && isClick && ccm != null && animator != null)
        {
            stateInfo = animator.GetCurrentAnimatorStateInfo(layerIndex);
            // Clears the latch only on the frame the tag changes from the click tag to another
            // tag. If the click state is never entered, the latch stays set.
            if (preStateTag == ccm.ClickRoleTagHash && stateInfo.tagHash != ccm.ClickRoleTagHash)
            {
                isClick = false;
            }

            preStateTag = stateInfo.tagHash;
        }
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (isRole)
        {
            if (animator && !isClick)
            {
                animator.SetTrigger(pointerClickTrigger);

                // Without a CharacterCustomManager the latch is never set, so every click
                // re-triggers the role.
                if (isRole && ccm != null)
                {
                    isClick = true;
                    PlayerRoleAudioWhenClick();
                }
            }
        }
        else
        {
            if (animator)
            {
                animator.SetTrigger(pointerClickTrigger);
            }
        }

        if (enableDebug)
            Debug.LogFormat("Pointer clicked {0}", name);
    }

    private void PlayerRoleAudioWhenClick()
    {
        var GetAudioManager = GameAudioManager.GetInstance();
        if (GetAudioManager != null)
        {
            var assetName = BagManager.Instance.CurrentCharacterItem.AssetName;
        }
    }
}
