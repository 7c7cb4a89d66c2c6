/*
 * Shows the skill hint overlay and a timed transform-skill hint. While either is shown, the
 * objects in disableTargets are hidden. The effects and the timer run on unscaled time, so they
 * keep going when the time scale is changed. A single scene instance is found on demand through
 * Instance.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class SkillHintController : MonoBehaviour
{
    public ParticleSystem fx;

    public GameObject rootNode;

    public Image skillName;

    public Image characterIcon;

    public SkillNameConfig[] skillNameConfigs;

    public Animator animator;

    public Animator transformSkillAnimator;

    public float transformSkillDuration;

    public GameObject[] disableTargets;
    
    bool skillFxEnabled = false;

    float timer;
    
    readonly string PrefabPath = "SkillHint/";

    private static SkillHintController instance;

    public static SkillHintController Instance
    {
        get
        {
            // The instance is found by search on first access and again after OnDisable clears it.
            if (!instance)
            {
                instance = FindObjectOfType<SkillHintController>();
            }
            return instance;
        }
    }

    void OnDisable()
    {
        instance = null;
    }

	void Start ()
	{

	    rootNode.SetActive(false);

	}

    void Update()
    {
        if (fx && skillFxEnabled)
        {
            // Simulating by hand with unscaled time keeps the particles moving even when
            // Time.timeScale is zero.
            fx.Simulate(Time.unscaledDeltaTime, true, false);
        }

        if (transformSkillAnimator.gameObject.activeInHierarchy)
        {
            // The transform hint hides itself once transformSkillDuration unscaled seconds pass
            // after SetEnableTransformSkill.
            timer -= Time.unscaledDeltaTime;
            if (timer < 0)
            {
                transformSkillAnimator.gameObject.SetActive(false);
            }
        }
    }
	
    public void LoadSkillResource(string characterName)
    {
        // All configs are checked, so when several match characterName, the last one sets the
        // sprites; with no match, the sprites stay unchanged.
        foreach (var cfg in skillNameConfigs)
        {
            if (cfg.mcName == characterName)
            {
                skillName.sprite = cfg.textResource;
                characterIcon.sprite = cfg.resource;
            }
        }
    }

    public void EnableSkillHint()
    {
        rootNode.SetActive(true);
        if (fx)
        {
            fx.Play();
        }
        // Restarting at time 0 and updating with zero delta shows the first animation frame at
        // once.
        animator.Play("SkillHint", 0, 0);
        animator.Update(0f);
        skillFxEnabled = true;

        foreach (var go in disableTargets)
        {
            go.SetActive(false);
        }
    }

    public void DisableSkillHint()
    {
        rootNode.SetActive(false);
        // Switching to the "Null" state stops the hint animation while the root is hidden.
        animator.Play("Null", 0);
        skillFxEnabled = false;
        foreach (var go in disableTargets)
        {
            go.SetActive(true);
        }
    }

    public void SetEnableTransformSkill()
    {
        transformSkillAnimator.gameObject.SetActive(true);
        // Resetting the timer here restarts the countdown even if the hint is already showing.
        timer = transformSkillDuration;
        transformSkillAnimator.Play("TransformSkillHint", 0, 0);
        foreach (var go in disableTargets)
        {
            go.SetActive(false);
        }
    }

    public void DisableTransformSkill()
    {
        // Only the hidden objects are restored; the transform hint itself hides through the timer
        // in Update.
        foreach (var go in disableTargets)
        {
            go.SetActive(true);
        }
    }
    
    [Serializable]
    public class SkillNameConfig
    {
        public string mcName;
        public Sprite resource;
        public Sprite textResource;
    }
}
