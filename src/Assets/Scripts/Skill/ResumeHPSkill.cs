/*
 * Restores HP to the player and, when the game GUI exists, flies an item from moveStartPosition to
 * the HP display, which plays its "Scale" animation on arrival.
 */
using UnityEngine;

public class ResumeHPSkill : BaseSkill
{

	const string skillName = "ResumeHPSkill";

    public GameObject flyMovePrefab;

    public GameObject moveOverFx;

    public float hpResmueValue;

	public override void TakeSkill()
	{
		base.TakeSkill();
		
		PlayerController playerCtrl = PlayerController.Instance;
		if (playerCtrl)
		{
			// HP is raised even when the GUI is missing; only the flying item is skipped.
			playerCtrl.attributeConfig.HP += hpResmueValue;
		}

        if (GameGUIInstance.Instance == null)
        {
            return;
        }
        
	    var hpTarget = GameGUIInstance.Instance.hpTarget.position;

		// OnSplineMoveOver runs when the flying item reaches the HP target.
		GameElementSplineMove.Instance.CreateSplineMoveItemInGUISpace(flyMovePrefab, moveStartPosition, hpTarget, OnSplineMoveOver, moveOverFx);
    }
	
	public override string SkillName
	{
		get
		{
			return skillName;
		}
	}
	
	public override void ModifyValue(float newValue)
	{
		hpResmueValue = newValue;
	}

	public void OnSplineMoveOver()
	{
		var animator = GameGUIInstance.Instance.hpTarget.GetComponent<Animator>();
		animator.SetTrigger("Scale");
	}
	

	void Awake()
	{
		OnAwake();
	}
}
