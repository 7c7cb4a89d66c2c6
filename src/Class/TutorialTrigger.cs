/*
 * Trigger volume that fires its tutorial step once, when an object tagged Player enters. For a
 * Skill step it sets PlayerSkill.Instance.isOpenSkill before passing the type to
 * TutorialManager.SetCurrentPendingTrigger.
 */
using UnityEngine;
using DevTools;

public class TutorialTrigger : MonoBehaviour
{
	public TutorialManager.TutorialTrigger triggerType;

    private bool triggered;

    private void OnTriggerEnter( Collider other )
    {
        if ( triggered || null == TutorialManager.Instance )
        {
            return;
        }
        if ( !other.CompareTag( "Player" ) )
        {
            return;
        }
        triggered = true;
        if (triggerType == TutorialManager.TutorialTrigger.Skill)
        {
            PlayerSkill.Instance.isOpenSkill = true;
        }
        TutorialManager.Instance.SetCurrentPendingTrigger( triggerType );
    }
}
