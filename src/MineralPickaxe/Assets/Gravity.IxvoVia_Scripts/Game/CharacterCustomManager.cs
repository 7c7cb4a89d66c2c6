/*
 * Shows the main-menu avatar: a role, a mecha and a pet, each loaded asynchronously from Resources
 * and placed under scene anchors. Every frame Update compares the names it last requested with the
 * items selected in BagManager and, on a change, starts a load; the finished load hands the prefab
 * to ChangeRole, ChangeMecha or ChangePet, which destroy the old instance and create the new one.
 * The pet hangs from the role's petPoint, so SetPetParent runs after either changes. Animator and
 * visibility settings are stored first and reapplied to each new role.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CharacterCustomManager : MonoBehaviour
{
    /// <summary>
    /// Resources folder prefixes; the bag item's asset name is appended, so a role named Hero loads
    /// from MainMenuPrefabs/Characters/Hero.
    /// </summary>
    public const string rolePrefabPath = "MainMenuPrefabs/Characters/";
    public const string MechaPrefabPath = "MainMenuPrefabs/Mechas/";
    public const string weaponPrefabPath = "Weapons/";
    public const string equipmentPrefabPath = "";
    public const string PetPrefabPath = "MainMenuPrefabs/Pets/";
    public const string MainMenuIdleTrigger = "MainMenuIdle";
    public const string WatchShoeTrigger = "WatchShoe";
    public const string WatchWeaponTrigger = "WatchWeapon";
    public const string WinTrigger = "Win";
    public const string LoseTrigger = "Lose";


    /// <summary>
    /// When set, Start loads the inspector-set role and mecha once, and Update and the animator
    /// setters do nothing, so the bag never overrides them.
    /// </summary>
    public bool enableDebug = false;
    /// <summary>
    /// Like statisticMode and enableDebug, this stops Update from syncing the models with the bag.
    /// </summary>
    public bool canChoseRole = false;
    // 记录当前装备的外观
    public Transform modelOriginalPoint;
    public Transform mechaModelOriginalPoint;
    public Transform rolePreviewPoint;
    /// <summary>
    /// Names of the last requested prefabs; Update compares them with the bag to detect a change,
    /// and they are set before the asynchronous load finishes.
    /// </summary>
    public string rolePrefabName;
    public string mechaPrefabName;
    public string petPrefabName;
    public bool statisticMode = false;

    GameObject currentRoleModel;
    GameObject currentMechaModel;
    GameObject currentPetModel;
    GameDataManager gameDataManager;
    BagManager bagManager;
    private string bagRoleName;
    private string bagMechaName;
    private string bagPetName;
    /// <summary>
    /// currentRolePrefab and markPreviewRoleDirty let UpdatePreviewRole rebuild its preview copy
    /// only after ChangeRole has swapped in a new prefab.
    /// </summary>
    private GameObject currentRolePrefab;
    private GameObject currentPreviewRole;
    bool markPreviewRoleDirty;
    /// <summary>
    /// Cached components of the current role model; ChangeRole clears them when the model is
    /// destroyed so they are fetched again from the new one.
    /// </summary>
    CharactorCustomer characterCustom;
    Animator roleAnimator;
    AutoAnimate roleAutoAnimator;

    static CharacterCustomManager instance;

    /// <summary>
    /// Precomputed Animator parameter hashes passed to ChangeRoleAnimatorState.
    /// </summary>
    public readonly int ClickRoleTagHash = Animator.StringToHash("ClickRoleTag");
    public readonly int EnterMainMenu = Animator.StringToHash("EnterMainMenu");
    public readonly int EnterRole = Animator.StringToHash("EnterRole");
    public readonly int EnterWeapon = Animator.StringToHash("EnterWeapon");
    public readonly int EnterStoryModeSuccess = Animator.StringToHash("EnterStoryModeSuccess");
    public readonly int EnterStoryModeFail = Animator.StringToHash("EnterStoryModeFail");
    public readonly int GetModel = Animator.StringToHash("GetModel");

    public bool isActive = true;  //当前Model是否為顯示狀態
    public bool isActivePet = true;  //当前Pet是否為顯示狀態
    public float autoAnimateTime = 5f;

    /// <summary>
    /// Characteristics level applied to the next role model ChangeRole creates; starts at 1.
    /// </summary>
    int roleCharacteristicIndex = 1;
    /// <summary>
    /// Last requested animator state and auto-animate trigger, kept so ChangeRole can reapply them
    /// to a freshly loaded model.
    /// </summary>
    int currentAnimatorHash = Animator.StringToHash("EnterMainMenu");
    string currentRoleAutoAnimatorName = MainMenuIdleTrigger;

    /// <summary>
    /// Returns the instance set in Awake, or searches the scene once OnDisable has cleared it; the
    /// search returns null when no enabled manager exists.
    /// </summary>
    public static CharacterCustomManager GetInstance()
    {
        if (instance == null)
        {
            instance = FindObjectOfType(typeof(CharacterCustomManager)) as CharacterCustomManager;
        }
        return instance;
    }

    // Use this for initialization
    void Awake()
    {
        instance = this;
    }

    private void Start()
    {
        if (enableDebug)
        {
            ChangeRoleAvater(rolePrefabName, roleCharacteristicIndex);
            ChangeMechaAvater(mechaPrefabName);
        }
    }

    private void OnDisable()
    {
        instance = null;
    }

    /// <summary>
    /// Skipped in statistic, debug or role-selection mode; otherwise keeps the shown models matched
    /// to the bag each frame.
    /// </summary>
    private void Update()
    {
        if (statisticMode)
        {
            return;
        }
        if (enableDebug)
        {
            return;
        }
        if (canChoseRole)
        {
            return;
        }
        if (gameDataManager == null)
        {
            gameDataManager = GameDataManager.GetInstance();
        }
        if (bagManager == null)
        {
            bagManager = BagManager.Instance;
        }
        // A missing bag item becomes an empty name: for role or mecha that only logs a warning and
        // keeps the old model, while for the pet it removes the pet.
        if (bagManager.CurrentCharacterItem != null)
        {
            bagRoleName = bagManager.CurrentCharacterItem.AssetName;
            //标记玩家操作角色
            LocalMode.Instance.CurrentActor = bagManager.CurrentCharacterItem;
        }
        else
        {
            bagRoleName = string.Empty;
        }
        if (bagManager.CurrentPetItem != null)
        {
            bagPetName = bagManager.CurrentPetItem.AssetName;
        }
        else
        {
            bagPetName = string.Empty;
        }
        if (bagManager.CurrentMechaItem != null)
        {
            bagMechaName = bagManager.CurrentMechaItem.AssetName;
        }
        else
        {
            bagMechaName = string.Empty;
        }

        if (!rolePrefabName.Equals(bagRoleName))
        {
            // The role's characteristics level is the equipped mecha's StarLevel, or the last used
            // level when no mecha is equipped.
            ChangeRoleAvater(bagRoleName, bagManager.CurrentMechaItem != null ? bagManager.CurrentMechaItem.StarLevel : roleCharacteristicIndex);
            // An empty name makes ChangeRoleAvater return before recording it, so this assignment
            // is what keeps the warning from repeating every frame.
            rolePrefabName = bagRoleName;
        }
        if (!petPrefabName.Equals(bagPetName))
        {
            ChangePetAvater(bagPetName);
            petPrefabName = bagPetName;
        }
        if (!mechaPrefabName.Equals(bagMechaName))
        {
            ChangeMechaAvater(bagMechaName);
            mechaPrefabName = bagMechaName;
        }
    }

    /// <summary>
    /// The hash is stored even with no role loaded, so ChangeRole can pass it to the next model;
    /// with a model present it also caches its Animator.
    /// </summary>
    public void ChangeRoleAnimatorState(int hash)
    {
        if (enableDebug)
        {
            return;
        }

        currentAnimatorHash = hash;
        if (currentRoleModel == null)
        {
            return;
        }

        if (roleAnimator == null)
        {
            roleAnimator = currentRoleModel.GetComponent<Animator>();
        }
    }

    /// <summary>
    /// Stores the trigger name for the next model and, with a model present, caches its AutoAnimate
    /// component.
    /// </summary>
    public void ChangeRoleAutoAnimatorSetting(string triggerName)
    {
        if (enableDebug)
        {
            return;
        }


        currentRoleAutoAnimatorName = triggerName;
        if (currentRoleModel == null)
        {
            return;
        }

        if (roleAutoAnimator == null)
        {
            roleAutoAnimator = currentRoleModel.GetComponent<AutoAnimate>();
        }
    }

    public void ResetRoleAnimatorState()
    {

        ChangeRoleAnimatorState(EnterMainMenu);
        ChangeRoleAutoAnimatorSetting(CharacterCustomManager.MainMenuIdleTrigger);
    }
    /// <summary>
    /// 设置模型可见
    /// </summary>
    /// <param name="isActive"></param>
    public void SetModelActive(bool isActive)
    {
        ActiveRoleModel(isActive);
        this.isActive = isActive;
    }

    /// <summary>
    /// Whatever isActive is, this ends shoe watching on the current role if it carries a
    /// WatchShoesController.
    /// </summary>
    public void SetShoseActive(bool isActive)
    {

        if (currentRoleModel == null)
        {
            return;
        }
        var watchShoes = currentRoleModel.GetComponent<WatchShoesController>();
        if (watchShoes != null)
        {
            watchShoes.OnEndWatchShoes();
        }
    }

    /// <summary>
    /// isActivePet is recorded even without a pet, so SetPetParent applies it to the next pet that
    /// appears.
    /// </summary>
    public void ActivePetModel(bool isActive)
    {
        if (currentPetModel != null)
        {
            currentPetModel.SetActive(isActive);
        }

        isActivePet = isActive;
    }

    /// <summary>
    /// Unlike SetModelActive this does not record the state, so the next role swap restores the
    /// stored isActive.
    /// </summary>
    public void ActiveRoleModel(bool isActive)
    {
        if (currentRoleModel != null)
        {
            currentRoleModel.SetActive(isActive);
        }
    }

    public void ActiveMechaModel(bool isActive)
    {
        if (currentMechaModel != null)
        {
            currentMechaModel.SetActive(isActive);
        }
    }

    /// <summary>
    /// 重置模型的自身旋转
    /// </summary>
    public void ResetCurrentRoleRotation()
    {
        if (modelOriginalPoint != null)
        {
            modelOriginalPoint.localRotation = Quaternion.identity;
        }
    }

    /// <summary>
    /// 旋转模型
    /// </summary>
    /// <param name="axis"></param>
    /// <param name="angle"></param>
    /// <param name="relativeTo"></param>
    public void RotateCurrentRoleModel(Vector3 axis, float angle, Space relativeTo = Space.Self)
    {
        // modelOriginalPoint must be assigned; rotating the anchor instead of the model keeps the
        // rotation across role swaps, since new models get identity local rotation.
        modelOriginalPoint.Rotate(axis, angle, relativeTo);
    }

    public void RestCurrentMechaRotation()
    {
        if (mechaModelOriginalPoint != null)
        {
            mechaModelOriginalPoint.localRotation = Quaternion.identity;
        }
    }

    public void RotateCurrentMecha(Vector3 axis, float angle, Space relativeTo = Space.Self)
    {
        mechaModelOriginalPoint.Rotate(axis, angle, relativeTo);
    }

    /// <summary>
    /// Applies only when a model exists and assetName matches the name last requested.
    /// </summary>
    public void UpdateRoleCharacteristic(string assetName, int characteristicsLevel)
    {
        if (currentRoleModel && rolePrefabName == assetName)
        {
            var comp = currentRoleModel.GetComponent<CharacteristicsController>();
            if (comp)
            {
                comp.SetEnableCharacteristics(characteristicsLevel);
            }
        }
    }

    /// <summary>
    /// When isMax, hides the preview group instead of building a copy. Otherwise it rebuilds the
    /// preview copy from currentRolePrefab only when ChangeRole has marked it dirty, destroying the
    /// old copy first, so ChangeRole must have run before this call.
    /// </summary>
    public void UpdatePreviewRole(int characteristicsLevel, bool isMax)
    {
        MainMenuCameraGroupManager.GetInstance().UpdateEvolveCameraPosition(isMax);
        if (isMax)
        {
            GameMainMenuModelManager.GetInstance().ActiveModelGroup("PreviewModel", false);
        }
        else
        {
            if (currentPreviewRole && markPreviewRoleDirty)
            {
                Destroy(currentPreviewRole);
            }
            if (markPreviewRoleDirty)
            {
                // 正面形象
                currentPreviewRole = Instantiate(currentRolePrefab);
                currentPreviewRole.transform.parent = rolePreviewPoint;
                currentPreviewRole.transform.localPosition = currentRolePrefab.transform.localPosition;
                currentPreviewRole.transform.localRotation = Quaternion.identity;
                currentPreviewRole.transform.localScale = currentRolePrefab.transform.localScale;
                markPreviewRoleDirty = false;
            }
            var comp = currentPreviewRole.GetComponent<CharacteristicsController>();
            if (comp)
            {
                comp.SetEnableCharacteristics(characteristicsLevel);
            }
        }
    }

    /// <summary>
    /// The same name with a loaded model only updates characteristics; a new name records name and
    /// level, then loads asynchronously. Each finished load replaces the model, so after two quick
    /// changes the load that finishes last is shown.
    /// </summary>
    public void ChangeRoleAvater(string name, int characteristicsLevel)
    {

        if (string.IsNullOrEmpty(name))
        {
            Debug.LogWarning("Role's name is empty.");
            return;
        }

        if (currentRoleModel != null && rolePrefabName.Equals(name))
        {
            UpdateRoleCharacteristic(name, characteristicsLevel);
            return;
        }
        roleCharacteristicIndex = characteristicsLevel;
        rolePrefabName = name;
        string path = rolePrefabPath + name;
        StartCoroutine(LoadModelPrefabAsync(path, ChangeRole));
    }

    /// <summary>
    /// 切换机甲穿着
    /// </summary>
    /// <param name="name">名字.</param>
	public void ChangeMechaAvater(string name)
    {

        if (string.IsNullOrEmpty(name))
        {
            Debug.LogWarning("Role's name is empty.");
            return;
        }

        //已经穿戴上同一个
        if (currentMechaModel != null && mechaPrefabName == name)
        {
            return;
        }

        mechaPrefabName = name;
        string path = MechaPrefabPath + name;
        StartCoroutine(LoadModelPrefabAsync(path, ChangeMecha));
    }

    /// <summary>
    /// 切换模型的穿着
    /// </summary>
    /// <param name="name">名字.</param>
	public void ChangePetAvater(string name)
    {
        // An empty name removes the current pet instead of warning.
        if (string.IsNullOrEmpty(name))
        {
            if (currentPetModel != null)
            {
                Destroy(currentPetModel);
                currentPetModel = null;
            }
            return;
        }

        //已经穿戴上同一个
        if (currentPetModel != null && petPrefabName.Equals(name))
        {
            return;
        }

        petPrefabName = name;

        string path = PetPrefabPath + name;
        StartCoroutine(LoadModelPrefabAsync(path, ChangePet));
    }

    /// <summary>
    /// A null prefab, as from a failed Resources load, leaves the current model in place.
    /// </summary>
    void ChangeRole(GameObject prefab)
    {

        if (prefab == null)
        {
            return;
        }
        if (currentRoleModel != null)
        {
            Destroy(currentRoleModel);
            // Cached components belong to the destroyed instance, so they are dropped here and
            // fetched again from the new model.
            roleAutoAnimator.CancelInvokeAutoAnimate();
            roleAutoAnimator = null;
            roleAnimator = null;
            characterCustom = null;
            currentRoleModel = null;
        }
        currentRolePrefab = prefab;
        // Marks the preview copy stale so UpdatePreviewRole rebuilds it from this prefab.
        markPreviewRoleDirty = true;
        currentRoleModel = Instantiate(prefab);
        currentRoleModel.transform.parent = modelOriginalPoint;
        currentRoleModel.transform.localPosition = prefab.transform.localPosition;
        currentRoleModel.transform.localRotation = Quaternion.identity;
        currentRoleModel.transform.localScale = prefab.transform.localScale;
        // Destroy takes effect at the end of the frame, so moving the pet onto the new role here
        // keeps it from being destroyed with the old one.
        SetPetParent();

        // Reapplies the stored animator, visibility and characteristics settings to the fresh
        // instance.
        ChangeRoleAnimatorState(currentAnimatorHash);
        ChangeRoleAutoAnimatorSetting(currentRoleAutoAnimatorName);
        SetModelActive(isActive);
        ActivePetModel(isActivePet);

        var comp = currentRoleModel.GetComponent<CharacteristicsController>();
        if (comp)
        {
            comp.SetEnableCharacteristics(roleCharacteristicIndex);
        }
    }

    void ChangeMecha(GameObject prefab)
    {

        if (prefab == null)
        {
            return;
        }

        if (currentMechaModel != null)
        {
            Destroy(currentMechaModel);
            currentMechaModel = null;
        }

        currentMechaModel = Instantiate(prefab);
        currentMechaModel.transform.parent = mechaModelOriginalPoint;
        // The mecha sits at its anchor's origin, while a role keeps its prefab's local position.
        currentMechaModel.transform.localPosition = Vector3.zero;
        currentMechaModel.transform.localRotation = Quaternion.identity;
        currentMechaModel.transform.localScale = prefab.transform.localScale;
    }

    /// <summary>
    /// Without a role model SetPetParent returns early, and the pet stays unparented until
    /// ChangeRole calls it.
    /// </summary>
    void ChangePet(GameObject prefab)
    {
        if (currentPetModel != null)
        {
            Destroy(currentPetModel);
            currentPetModel = null;
        }

        currentPetModel = Instantiate(prefab);
        SetPetParent();
    }

    /// <summary>
    /// The role model must carry a CharactorCustomer for its petPoint; the pet also takes the
    /// role's layer and the stored pet visibility.
    /// </summary>
    void SetPetParent()
    {
        if (currentRoleModel == null || currentPetModel == null)
            return;

        if (characterCustom == null)
        {
            characterCustom = currentRoleModel.GetComponent<CharactorCustomer>();
        }

        currentPetModel.transform.parent = characterCustom.petPoint;
        currentPetModel.transform.localRotation = Quaternion.identity;
        currentPetModel.transform.localPosition = Vector3.zero;
        currentPetModel.transform.localScale = Vector3.one;
        currentPetModel.layer = currentRoleModel.layer;
        currentPetModel.SetActive(isActivePet);
    }

    /// <summary>
    /// Loads a role prefab without showing it; the callback receives null if nothing loads from
    /// that path.
    /// </summary>
    public void GetRolePrefabAsync(string name, System.Action<GameObject> callback)
    {
        string path = rolePrefabPath + name;
        StartCoroutine(LoadModelPrefabAsync(path, callback));
    }

    /// <summary>
    /// Waits until the Resources request completes; asset is null when no GameObject exists at the
    /// path, and the callback still runs with that null.
    /// </summary>
    IEnumerator LoadModelPrefabAsync(string path, System.Action<GameObject> callBack)
    {
        ResourceRequest request = Resources.LoadAsync(path, typeof(GameObject));
        yield return request;
        GameObject modelPrefab = request.asset as GameObject;
        if (callBack != null)
        {
            callBack(modelPrefab);
        }
    }

}
