/*
 * Central registry for camera effects and screen particle effects, kept as a static instance.
 * Awake indexes the effect GameObjects and particle systems by GameObject name and makes itself
 * each effect's owner. Start records the camera pivot's local pose as the rest pose. Effects are
 * started, re-argued, queried and stopped by name. ResumeCamera eases the pivot back to the rest
 * pose over resumeTime after StartResumeCamera, while ResumeCameraImmediately snaps everything
 * back and deactivates all effects.
 */
using UnityEngine;
using System.Collections.Generic;

/* 相机系统的管理器 使用单例 */
public class CameraEffectManager : MonoBehaviour
{
    /// <summary>
    /// Read by BaseCameraEffect: when set, effects stop advancing while LevelStateMachine reports a
    /// pause.
    /// </summary>
    public bool checkPause;
    public float resumeTime;

    [System.Serializable]
    public class CameraEffectArgs
    {
        public bool disabled;
    }

    public const string FocusTargetEffect = "FocusTargetEffect";
    public const string ShakeEffect = "ShakeCameraEffect";
    public const string RotateEffect = "RotateCameraEffect";
    public const string MoveToTargetEffect = "MoveToTargetEffect";
    public const string FovEffect = "FovEffect";

    //环绕效果
    public const string RotateAround = "RotateAround";
    public const string SpeedLine = "Speedline";
    #region instance

    static CameraEffectManager instance;

    public static CameraEffectManager GetInstance()
    {
        if (instance == null)
        {
            instance = FindObjectOfType(typeof(CameraEffectManager)) as CameraEffectManager;
        }

        return instance;
    }
    #endregion

    public float originalFov;
    public Transform cameraPivot = null;
    public GameObject[] effectItems;
    public ParticleSystem[] screenEffects;

    public Animator skillCamera;
    public Camera mainCamera;

    bool isResumingCamera = false;
    Vector3 origianalPosition;
    Quaternion originalRotation;

    Quaternion resumeStartRotation;
    Vector3 resumeStartPosition;

    float timer;

    /// <summary>
    /// Read by each BaseCameraEffect to pick Time.deltaTime over Time.unscaledDeltaTime.
    /// </summary>
    internal bool useScaledTime;

    Dictionary<string, GameObject> effectDic;
    Dictionary<string, ParticleSystem> screenEffectDictionary;

    void Awake()
    {
        instance = this;

        effectDic = new Dictionary<string, GameObject>();
        screenEffectDictionary = new Dictionary<string, ParticleSystem>();

        foreach (var effectItem in effectItems)
        {
            effectItem.GetComponent<BaseCameraEffect>().owner = this;
            // Each effect object needs a BaseCameraEffect component, and names must be unique
            // because Dictionary.Add throws on a duplicate key.
            effectDic.Add(effectItem.name, effectItem);
        }

        foreach (var item in screenEffects)
        {
            screenEffectDictionary.Add(item.name, item);
        }
    }

    #region monos
    void Start()
    {
        // This local pose is the rest pose that both resume paths return to.
        origianalPosition = cameraPivot.localPosition;
        originalRotation = cameraPivot.localRotation;
    }

    void LateUpdate()
    {
        ResumeCamera();
    }


    void OnDisable()
    {
        instance = null;
    }
    #endregion

    #region methods
    void ResumeCamera()
    {
        if (!isResumingCamera)
            return;

        timer += Time.deltaTime;

        float portion = timer / resumeTime;

        // Unity's Slerp clamps portion to 0..1, e.g. resumeTime 0.5 and timer 0.25 gives halfway;
        // the field of view is restored only once timer passes resumeTime.
        cameraPivot.localPosition = Vector3.Slerp(resumeStartPosition, origianalPosition, portion);

        cameraPivot.localRotation = Quaternion.Slerp(resumeStartRotation, originalRotation, portion);

        if (timer > resumeTime)
        {
            mainCamera.fieldOfView = originalFov;
            timer = 0;
            isResumingCamera = false;

        }
    }

    /// <summary>
    /// Changes the arguments of an effect without activating it or resetting its timer.
    /// </summary>
    public void ReApplyEffectArgs(string name, CameraEffectArgs args)
    {
        BaseCameraEffect effect = null;

        if (effectDic.ContainsKey(name))
        {
            effect = effectDic[name].GetComponent<BaseCameraEffect>();
            effect.ApplyCameraEffectArgs(args);
        }
    }

    public void StartEffect(string name, CameraEffectArgs args = null)
    {
        if (args != null && args.disabled)
            return;

        BaseCameraEffect effect = null;

        if (effectDic.ContainsKey(name))
        {
            effect = effectDic[name].GetComponent<BaseCameraEffect>();
            effect.cameraPivot = cameraPivot;
            // Arguments go in before SetActive so the effect's EffectOnEnable already sees them.
            // If the object is already active, SetActive(true) does not call OnEnable again, so
            // the timer is not restarted. Unknown names are ignored.
            effect.ApplyCameraEffectArgs(args);

            effectDic[name].SetActive(true);
        }
    }

    public bool CheckEffectEnd(string name)
    {
        if (effectDic.ContainsKey(name))
        {
            // An unknown name counts as ended, as does an effect that deactivated itself after its
            // duration.
            return !effectDic[name].activeInHierarchy;
        }
        return true;
    }

    public void StopEffect(string name)
    {
        if (effectDic.ContainsKey(name))
        {
            effectDic[name].SetActive(false);
        }
    }

    public void StopAllEffect()
    {
        foreach (var item in effectDic)
        {
            item.Value.SetActive(false);
        }
    }

    public void ResumeCameraImmediately()
    {
        // Clears the parent rotation that CameraRotateAroundEffect drives.
        cameraPivot.parent.transform.localRotation = Quaternion.identity;
        cameraPivot.localPosition = origianalPosition;
        cameraPivot.localRotation = originalRotation;
        mainCamera.fieldOfView = originalFov;

        mainCamera.transform.localRotation = Quaternion.identity; //震荡可能会导致相机的rotation有偏差
        mainCamera.transform.localPosition = Vector3.zero;

        // Deactivating fires each active effect's EffectOnDisable after the resets above. An
        // active FOV effect then writes back the field of view it captured, and a rotate effect
        // with auto resume starts a blend from the already restored pose.
        foreach (var item in effectDic)
        {
            item.Value.SetActive(false);
        }
    }

    public void ForceApplyRotation(Vector3 eulerAngle)
    {
        var rotation = Quaternion.Euler(eulerAngle);
        cameraPivot.localRotation = rotation;
    }

    public void StartResumeCamera()
    {
        isResumingCamera = true;
        timer = 0;

        // The blend starts from wherever the pivot is now.
        resumeStartPosition = cameraPivot.localPosition;
        resumeStartRotation = cameraPivot.localRotation;
    }

    public ParticleSystem GetSpeedLine()
    {
        return screenEffectDictionary.ContainsKey(SpeedLine) ? screenEffectDictionary[SpeedLine] : null;
    }

    public void StartScreenEffect(string name, bool enable)
    {
        // Null, empty or unknown names do nothing; the object is activated before Play, and Stop
        // is called after deactivating it.
        if (string.IsNullOrEmpty(name))
            return;

        if (!screenEffectDictionary.ContainsKey(name))
            return;

        var psys = screenEffectDictionary[name];
        psys.gameObject.SetActive(enable);

        if (enable)
            psys.Play();
        else
            psys.Stop();
    }


    public void StartSkillCamera(bool flag)
    {
        // While the animator drives the camera, the trail camera component is turned off;
        // switching the skill camera off snaps the rig back first.
        skillCamera.enabled = flag;

        if (flag)
            skillCamera.Play("SkillCamera", 0, 0);
        else
            ResumeCameraImmediately();
        GameElementSplineMove.Instance.trailCamera.enabled = !flag;
    }

    #endregion

}
