/*
 * Keeps named anchor points for menu 3D models, each a ModelItem with a root object and a list of
 * spawned instances, indexed by name in Awake. Callers pass the string constants as names. Models
 * are loaded asynchronously from Resources, instantiated under the anchor's root, put on a layer
 * and tracked for unloading, activation and animator triggers. The target name and layer pass from
 * the load call to the update step through shared fields that the load callback re-sets first.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

public class GameMainMenuModelManager : MonoBehaviour
{
    [Serializable]
    public class ModelItem
    {
        public string name;
        public GameObject root;
        public List<GameObject> models;
    }
    public const string LotteryBoxs = "LotteryBoxs";
    public const string PetModelPoint = "PetModel";
    public const string AwardModelPoint = "AwardModelPoint";
    public const string PokerCardPoint = "PokerCardPoint";
    public const string GetModelRewardModelPoint = "GetModelRewardModelPoint";
    public const string PetLotteryShopPoint = "PetLotteryShopPoint";
    public const string PetLotteryEggPoint = "PetLotteryEggPoint";
    public const string OpenAdvancedPetLotteryEgg = "OpenAdvancedPetLotteryEgg";
    public const string OpenNormalPetLotteryEgg = "OpenNormalPetLotteryEgg";
    public const string GetWeaponModelRewardModelPoint = "GetWeaponModelRewardModelPoint";
    public const string GetWeaponModelRewardModelPoint_Other = "GetWeaponModelRewardModelPoint_Other";

    public const string FirstPayPetPointString = "FirstPayPetPoint";
    public const string StoryModelRolePointString = "StoryModelRolePoint";
    public const string CollectPetModelPointString = "CollectPetModelPoint";
    public const string RolePayPointString = "RolePayPoint";
    
    public const string CharacterModel = "CharacterModel";
    public const string PetModel = "PetModel";
    public const string MechaModel = "MechaModel";

    public const string MainMenuScene = "MainMenuScene";
    public const string RoleScene = "RoleScene";
    public const string MechaScene = "MechaScene";
    public const string NormalTimeGachabox = "NormalTimeGachabox";
    public const string MiddleTimeGachabox = "MiddleTimeGachabox";
    public const string AdvanceTimeGachabox = "AdvanceTimeGachabox";
    public const string NormalPetGachabox = "NormalPetGachabox";
    public const string AdvancePetGachabox = "AdvancePetGachabox";
    public const string NormalPetIdle = "NormalPetIdle";
    public const string AdvancePetIdle = "AdvancePetIdle";
    public const string TimeGacbaboxIdle = "TimeGacbaboxIdle";
    public const string NormalTimeGachaboxIdleGroup = "NormalTimeGachaboxGroup";
    public const string NewCharacterModel = "NewCharacterModel";
    public const string NewPetModel = "NewPetModel";
    public const string PreviewRoleModel = "PreviewModel";
    public const string MechaShadow = "MechaShadow";

    public List<ModelItem> mainMenuModels;
    /// <summary>
    /// Anchor name read by UpdateModel and UpdateGetModel.
    /// </summary>
    private string modelPoint;
    
    private Dictionary<string, ModelItem> mainMenuModelsDic;
    private static GameMainMenuModelManager instance;
    /// <summary>
    /// Position and rotation applied once to the next model when restModel is true; the flag is
    /// then cleared.
    /// </summary>
    private Vector3 localposition;
    private Vector3 rotationAxis;
    private float rotationAngle;
    private bool restModel;

    /// <summary>
    /// Layer for the next instantiated model; it is reset to 0 after each use.
    /// </summary>
    private int layer;

    public static GameMainMenuModelManager GetInstance()
    {
        if (instance == null)
        {
            instance = FindObjectOfType<GameMainMenuModelManager>();
        }
        return instance;
    }

    void Awake()
    {
        mainMenuModelsDic = new Dictionary<string, ModelItem>();
        foreach (ModelItem model in mainMenuModels)
        {
            // Dictionary.Add throws on a duplicate or null name, so a bad entry stops Awake before
            // instance is set.
            mainMenuModelsDic.Add(model.name, model);
        }

        instance = this;
    }

    void OnDisable()
    {
        instance = null;
    }

    /// <summary>
    /// Destroys every loaded model under the anchor and empties its list. The root itself is kept,
    /// and unknown names are ignored.
    /// </summary>
    public void UnloadModel(string name)
    {
        if (!mainMenuModelsDic.ContainsKey(name))
        {
            return;
        }
        ModelItem item = mainMenuModelsDic[name];

        while (item.models.Count > 0)
        {
            GameObject obj = item.models[0];
            item.models.Remove(obj);
            Destroy(obj);
        }
    }

    /// <summary>
    /// 查询Model
    /// </summary>
    public GameObject GetItemModel(string name)
    {
        if (string.IsNullOrEmpty(name))
        {
            return null;
        }
        if (!mainMenuModelsDic.ContainsKey(name))
        {
            return null;
        }
        return mainMenuModelsDic[name].root;
    }

    /// <summary>
    /// 加载模型
    /// </summary>
    public void LoadModel(string name, string modelPath, int layer = 0)
    {
        if (string.IsNullOrEmpty(modelPath))
        {
            return;
        }

        modelPoint = name;
        string prefabPath = modelPath;
        this.layer = layer;
        // The callback re-sets the shared fields because another load may have changed them
        // meanwhile. Example: after LoadModel("A", p, 5) and then LoadModel("B", q) before A
        // finishes, A's prefab would otherwise land under B on layer 0.
        StartCoroutine(LoadModelPrefabAsync(prefabPath, p => { modelPoint = name; this.layer = layer; UpdateModel(p); }));
    }

    /// <summary>
    /// 加载获取模型
    /// </summary>
    public void LoadGetModel(string name, string modelPath, int layer = 0)
    {
        if (string.IsNullOrEmpty(modelPath))
        {
            return;
        }

        modelPoint = name;
        string prefabPath = modelPath;
        this.layer = layer;
        StartCoroutine(LoadModelPrefabAsync(prefabPath, p => { modelPoint = name; this.layer = layer; UpdateGetModel(p); }));
    }

    /// <summary>
    /// GetComponentInChildren also checks the root first, so this triggers the first Animator found
    /// in the root or its descendants.
    /// </summary>
    public void SetModelAnimatorTrigger(string name, string triggerName)
    {
        if (!mainMenuModelsDic.ContainsKey(name) || string.IsNullOrEmpty(triggerName))
        {
            return;
        }

        Animator modelAnimator = null;
        ModelItem item = mainMenuModelsDic[name];
        if (item.root != null)
        {
            modelAnimator = item.root.GetComponentInChildren<Animator>();
            if (modelAnimator != null)
            {
                modelAnimator.SetTrigger(triggerName);
            }
        }
    }

    /// <summary>
    /// Only an Animator on the root object itself is triggered.
    /// </summary>
    public void SetRootAnimatorTrigger(string name, string triggerName)
    {
        if (!mainMenuModelsDic.ContainsKey(name) || string.IsNullOrEmpty(triggerName))
        {
            return;
        }

        Animator modelAnimator = null;
        ModelItem item = mainMenuModelsDic[name];
        if (item.root != null)
        {
            modelAnimator = item.root.GetComponent<Animator>();
            if (modelAnimator != null)
            {
                modelAnimator.SetTrigger(triggerName);
            }
        }
    }

    /// <summary>
    /// 更新模型
    /// </summary>
    private void UpdateModel(GameObject prefab)
    {
        if (!mainMenuModelsDic.ContainsKey(modelPoint))
        {
            return;
        }

        ModelItem item = mainMenuModelsDic[modelPoint];
        GameObject model = GameObject.Instantiate(prefab);
        if (model == null)
        {
            return;
        }
        model.transform.parent = item.root.transform;
        model.transform.localPosition = Vector3.zero;
        model.transform.localRotation = Quaternion.identity;
        model.transform.localScale = Vector3.one;
        if (item.models == null)
        {
            item.models = new List<GameObject>();
        }

        if (restModel)
        {
            model.transform.localPosition = localposition;
            model.transform.Rotate(rotationAxis, rotationAngle);
            restModel = false;
        }

        this.SetModelLayer(model.transform, layer);
        layer = 0;
        item.models.Add(model);
    }

    /// <summary>
    /// 更新抽卡模型
    /// </summary>
    private void UpdateGetModel(GameObject prefab)
    {
        if (!mainMenuModelsDic.ContainsKey(modelPoint))
        {
            return;
        }

        ModelItem item = mainMenuModelsDic[modelPoint];
        GameObject model = GameObject.Instantiate(prefab);
        if (model == null)
        {
            return;
        }
        model.transform.parent = item.root.transform;
        model.transform.localPosition = Vector3.zero;
        model.transform.localRotation = Quaternion.identity;
        model.transform.localScale = Vector3.one;
        if (item.models == null)
        {
            item.models = new List<GameObject>();
        }

        if (restModel)
        {
            model.transform.localPosition = localposition;
            model.transform.Rotate(rotationAxis, rotationAngle);
            restModel = false;
        }

        this.SetModelLayer(model.transform, layer);
        layer = 0;
        item.models.Add(model);
        Animator modelAnimator = model.GetComponentInChildren<Animator>();
        if (modelAnimator != null)
        {
            modelAnimator.SetTrigger("GetModel");
        }
    }

    /// <summary>
    /// Recurses depth-first, so the model and every descendant end up on the same layer.
    /// </summary>
    private void SetModelLayer(Transform modelTransform, int layer)
    {
        if (modelTransform == null)
        {
            return;
        }

        modelTransform.gameObject.layer = layer;
        foreach (Transform child in modelTransform)
        {
            SetModelLayer(child, layer);
        }
    }

    public void ActiveModelGroup(string name, bool isActive)
    {
        if (!mainMenuModelsDic.ContainsKey(name))
        {
            return;
        }
        if (mainMenuModelsDic[name].root == null)
        {
            return;
        }
        mainMenuModelsDic[name].root.SetActive(isActive);
    }

    /// <summary>
    /// The root is always activated, even when isActive is false; only the spawned models are
    /// toggled. For example, InActiveModels(PetModel) shows the root but hides each loaded pet.
    /// </summary>
    public void ActiveModelItem(string name, bool isActive)
    {
        if (!mainMenuModelsDic.ContainsKey(name))
        {
            return;
        }

        mainMenuModelsDic[name].root.SetActive(true);
        foreach (GameObject model in mainMenuModelsDic[name].models)
        {
            model.SetActive(isActive);
        }
    }

    /// <summary>
    /// These static helpers throw when no manager exists in the scene, since GetInstance then
    /// returns null.
    /// </summary>
    public static void ActiveModels(string name)
    {
        GetInstance().ActiveModelItem(name, true);
    }

    public static void InActiveModels(string name)
    {
        GetInstance().ActiveModelItem(name, false);
    }

    public static void SetActiveModels(string name, bool isActive)
    {
        GetInstance().ActiveModelItem(name, isActive);
    }

    /// <summary>
    /// Yielding the request waits for the load to finish. The as cast leaves null when the path is
    /// missing or is not a GameObject, and the callback still runs.
    /// </summary>
    IEnumerator LoadModelPrefabAsync(string path, Action<GameObject> callBack)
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
