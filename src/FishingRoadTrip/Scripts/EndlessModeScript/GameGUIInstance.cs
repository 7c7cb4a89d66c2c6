/*
 * Central access point for the endless-mode HUD. It exposes the scene's UI camera, fly-to target
 * transforms, texts, particle effects and groups of objects that callers show or hide together. A
 * static instance is set in Awake, cleared in OnDisable and searched for again on demand. Several
 * context-menu commands are editor tools that walk every child, inactive ones included, to
 * bulk-edit text shadows, raycast flags and fonts, or to log sliced images.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class GameGUIInstance : MonoBehaviour
{
    static GameGUIInstance instance;
    public static GameGUIInstance Instance
    {
        get
        {
            // Falls back to a scene search when Awake has not run yet or the object was disabled;
            // FindObjectOfType skips inactive objects, so this yields null while the HUD is
            // inactive.
            if (!instance)
            {
                instance = GameObject.FindObjectOfType<GameGUIInstance>();
            }
            return instance;
        }
    }

    void Awake()
    {
        instance = this;
    }

    private void OnDisable()
    {
        // Clearing on disable makes the next Instance call search again instead of handing out a
        // disabled object.
        instance = null;
    }


    public Camera uiCamera;
    public Transform scoreTarget;
    public Transform goldTarget;
    public Transform hpTarget;
    public Transform energyTarget;
    public Transform treasureTarget;
    public Transform taskTarget;
    public Transform counterZone;

    public Transform effectRoot;
    public RectTransform singleTapHint;
    public RandomButtonController randomButtonController;

    public ParticleSystem skillFx;
    public ParticleSystem effectFx;
    public ParticleSystem skillCoolDown;
    public Text scoreText;
    public Text coinText;
    public GameObject skillButton;
    public Animator screenEffect;
    public GameObject[] startIntroEnabeTargets;
    public GameObject[] bossBattleDisableTargets;
    public GameObject[] enemyCounterDisableTargets;
    public GameObject pauseButton;

    /// <summary>
    /// The flag goes straight to SetActive, so true activates every listed object despite the
    /// array's name.
    /// </summary>
    public void SetEnableBattleTargets(bool enable)
    {
        foreach (var obj in bossBattleDisableTargets)
        {
            obj.SetActive(enable);
        }
    }

    public void SetEnableIntroTargets(bool enable)
    {
        foreach (var item in startIntroEnabeTargets)
        {
            item.SetActive(enable);
        }
    }

    public void SetEnableEnemyCounterTargets(bool enable)
    {
        foreach (var item in enemyCounterDisableTargets)
        {
            item.SetActive(enable);
        }
    }

    public void PlayCharacterSkillFx(bool enable)
    {
        ParticleSystemPlayHelper.PlayFx(skillFx, enable);
    }

    public void OnCollectEnergyDone()
    {
        ParticleSystemPlayHelper.PlayFx(skillCoolDown, true);
    }

    public void PlayPetSkillEffectFx()
    {
        ParticleSystemPlayHelper.PlayFx(effectFx, true);
    }

    [ContextMenu("Remove All Text Shadow")]
    public void RemoveTextShadow()
    {
        // Runs from the editor context menu, where Destroy is not allowed outside play mode, hence
        // DestroyImmediate; passing true includes inactive children.
        var texts = GetComponentsInChildren<Text>(true);
        foreach (var item in texts)
        {
            var shadow = item.GetComponent<Shadow>();
            if (shadow)
            {
                DestroyImmediate(shadow);
            }
        }
    }

    [ContextMenu("Remove Unused Raycast Receiver")]
    public void RemoveRaycastReceiver()
    {
        var all = GetComponentsInChildren<Graphic>(true);
        foreach (var item in all)
        {
            // A Graphic keeps receiving raycasts only if an event handler component sits on the
            // same object; all others are switched off so they stop blocking clicks meant for what
            // lies beneath them.
            IEventSystemHandler handler = item.GetComponent<IEventSystemHandler>();
            if (handler != null)
            {
                item.raycastTarget = true;
            }
            else
            {
                item.raycastTarget = false;
            }
        }
    }


    [ContextMenu("Dump Info")]
    public void Dump()
    {
        var images = GetComponentsInChildren<Image>(true);
        foreach (var item in images)
        {
            // Logs only sliced images; passing the image as context lets a click on the console
            // entry select that object.
            if (item.type == Image.Type.Sliced)
            {
                Debug.Log(item.name, item);
            }
        }
    }

    public Text referenceText;
    public Font font;
    [ContextMenu("GetTextFont")]
    public void GetTextFont()
    {
        var texts = GetComponentsInChildren<Text>(true);
        foreach (var item in texts)
        {
            // Every child text whose font matches referenceText's font is switched to font, so
            // referenceText must be assigned before running this.
            if (item.font == referenceText.font)
            {
                item.font = font;
            }
        }
    }
}
