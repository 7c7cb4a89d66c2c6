/*
 * Keeps named particle effects configured in the inspector and turns them on or off by name.
 * OnEnable hides every effect object and indexes the items by name, so duplicate names throw and
 * calls before OnEnable find no dictionary. The toggle methods do nothing for items without a
 * ParticleSystem. SetEffectActiveDelayStop plays an effect and schedules DelayStopFx to turn it
 * off after the item's duration, keeping one pending stop per name.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 统一管理场景中特效的显示和隐藏
/// </summary>
public class EffectManager : MonoBehaviour
{
    /// <summary>
    /// Names passed to the methods below; each must match an EffectItem's name or the call does
    /// nothing.
    /// </summary>
    public const string RoleLevelUp = "RoleLevelUp";
    public const string RoleChangeAvater = "RoleChangeAvater";
    public const string LuckDrawFlashLight = "LuckDrawFlashLight";
    public const string RoleSkillUpgrade = "RoleSkillUpgrade";
    public const string RoleClickAvater = "RoleClickAvater";
    public const string PayUnlockLevel = "Tuitu_jinbi_jiesuo";

    #region 特效控制
    /// <summary>
    /// duration gives the seconds before a delayed stop; parent is where SetEffectPosition returns
    /// the effect when no transform is given; isPlaying mirrors the last toggle.
    /// </summary>
    [System.Serializable]
    public class EffectItem
    {
        public string name;
        public float duration;
        public Transform parent;
        public GameObject fx;
        public ParticleSystem fxParticle;
        internal bool isPlaying;
    }

    public EffectItem[] effectItems;
    Dictionary<string, EffectItem> effectItemDic;
    /// <summary>
    /// One pending stop per effect name, so replaying restarts the timer instead of letting an
    /// earlier stop cut the new play short.
    /// </summary>
    Dictionary<string, Coroutine> delayStopCoroutines = new Dictionary<string, Coroutine>();

    #endregion

    private static EffectManager instance;

    public static EffectManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<EffectManager>();
            }
            return instance;
        }
    }

    // Use this for initialization
    void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// Rebuilt on every enable, so a disable and enable cycle starts with all effects hidden.
    /// </summary>
    private void OnEnable()
    {
        effectItemDic = new Dictionary<string, EffectItem>();
        foreach (var item in effectItems)
        {
            item.fx.SetActive(false);
            effectItemDic.Add(item.name, item);
        }
    }

    /// <summary>
    /// Clearing the static lets Instance look up the next active EffectManager.
    /// </summary>
    private void OnDisable()
    {
        instance = null;
    }

    /// <summary>
    /// 设置指定的元素显示和隐藏
    /// </summary>
    /// <param name="name"></param>
    /// <param name="isActive"></param>
    public void SetEffectActive(string name, bool isActive)
    {
        if (!effectItemDic.ContainsKey(name))
        {
            return;
        }
        if (effectItemDic[name].fxParticle != null)
        {
            if (isActive)
            {
                effectItemDic[name].isPlaying = true;
                effectItemDic[name].fx.SetActive(isActive);
                effectItemDic[name].fxParticle.Clear();
                effectItemDic[name].fxParticle.Play();
            }
            else
            {
                effectItemDic[name].isPlaying = false;
                effectItemDic[name].fxParticle.Stop();
                effectItemDic[name].fx.SetActive(isActive);
            }
        }
    }

    /// <summary>
    /// Same toggle, but first moves the effect to tran's world position without re-parenting it; a
    /// null tran keeps the current position.
    /// </summary>
    public void SetEffectActive(string name, bool isActive, Transform tran)
    {
        if (!effectItemDic.ContainsKey(name))
        {
            return;
        }
        GameObject fx = effectItemDic[name].fx;

        if (tran != null)
        {
            fx.transform.position = tran.position;
        }

        if (effectItemDic[name].fxParticle != null)
        {
            if (isActive)
            {
                effectItemDic[name].isPlaying = true;
                fx.SetActive(isActive);
                effectItemDic[name].fxParticle.Clear();
                effectItemDic[name].fxParticle.Play();
            }
            else
            {
                effectItemDic[name].isPlaying = false;
                effectItemDic[name].fxParticle.Stop();
                fx.SetActive(isActive);
            }
        }
    }

    /// <summary>
    /// Restarts the effect through ParticleSystemPlayHelper and clears trails and resets helper
    /// animations in its children, inactive ones included, so nothing carries over from a previous
    /// play.
    /// </summary>
    public void SetEffectActiveDelayStop(string name, bool isActive)
    {
        if (!effectItemDic.ContainsKey(name))
        {
            return;
        }
        if (effectItemDic[name].fxParticle != null)
        {
            if (isActive)
            {
                ParticleSystemPlayHelper.PlayFx(effectItemDic[name].fxParticle, true);
                effectItemDic[name].isPlaying = true;

                var trails = effectItemDic[name].fxParticle.GetComponentsInChildren<TrailRenderer>(true);
                foreach (var trail in trails)
                {
                    trail.Clear();
                }
                var anims = effectItemDic[name].fxParticle.GetComponentsInChildren<AnimationPlayHelper>(true);
                foreach (var anim in anims)
                {
                    anim.ResetAnimation();
                }

                Coroutine running;
                // With duration 2, replaying after 1.5 seconds cancels the pending stop, so the
                // effect now stops at 3.5 seconds, 2 seconds after the second play.
                if (delayStopCoroutines.TryGetValue(name, out running) && running != null)
                {
                    StopCoroutine(running);
                }
                delayStopCoroutines[name] = StartCoroutine(DelayStopFx(effectItemDic[name].duration, name));
            }
            else
            {
                effectItemDic[name].isPlaying = false;
                effectItemDic[name].fxParticle.Stop();
                effectItemDic[name].fx.SetActive(isActive);
            }
        }
    }

    /// <summary>
    /// With tran, attaches the effect to tran at its position so it follows tran; with null,
    /// returns it under the item's configured parent, or leaves it in place when none is set.
    /// </summary>
    public void SetEffectPosition(string name, Transform tran)
    {
        if (!effectItemDic.ContainsKey(name))
        {
            return;
        }

        GameObject fx = effectItemDic[name].fx;
        if (fx == null)
        {
            return;
        }

        if (tran != null)
        {
            fx.transform.SetParent(tran);
            fx.transform.position = tran.position;
        }
        else
        {
            Transform parent = effectItemDic[name].parent;
            if (parent != null)
            {
                fx.transform.SetParent(parent);
            }
        }
    }

    /// <summary>
    /// Uses SetEffectActive, which stops the particles and also hides the object.
    /// </summary>
    IEnumerator DelayStopFx(float delayTime, string name)
    {
        yield return new WaitForSeconds(delayTime);
        SetEffectActive(name, false);
    }
}
