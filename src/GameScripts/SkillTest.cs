/*
 * Cooldown skill: OnUpdate adds frame time unless locked, TakeSkill succeeds only once the count
 * exceeds CoolDownTime and then restarts it at zero, and NormalizedCount reports progress clamped
 * to 0..1.
 */
using UnityEngine;

public class SkillTest : ISkill 
{
    public SkillTest(string name, float coolDown, bool locked)
    {
        SkillName = name;
        CoolDownTime = coolDown;
        IsLocked = locked;
    }
    private string skillName;

    public string SkillName {
        get { return skillName; }
        set { skillName = value; }
    }
    private float currentTimer;

    public float CurrentTimer {
        get { return currentTimer; }
        set { currentTimer = value; }
    }
    private float coolDownTime;

    public float CoolDownTime {
        get { return coolDownTime; }
        set { coolDownTime = value; }
    }

    public bool TakeSkill()
    {
        if(!SkillCanTake) {
            return false;
        }
        currentTimer = 0;
        return true;
    }

    public void OnUpdate()
    {
        if(IsLocked) return;
        currentTimer += Time.deltaTime;
    }

    public bool SkillCanTake {
        get {
            // Strictly greater, so even with CoolDownTime 0 a fresh skill needs one unlocked
            // update with elapsed time before it can be taken.
            return currentTimer > CoolDownTime;
        }
    }

    private bool isLocked;

    public bool IsLocked {
        get { return isLocked; }
        set {
            if(isLocked == value) {
                return;
            }
            isLocked = value;
        }
    }

    public float NormalizedCount {
        get {
            // e.g. 1.5 s counted against a 3 s cooldown gives 0.5; values past the cooldown stay
            // at 1.
            return Mathf.Clamp01(currentTimer / CoolDownTime);
        }
    }
}
