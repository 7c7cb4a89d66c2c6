/*
 * Shows one reward pop-up for four cases: a new character or pet, a successful enchant, and the
 * unlocking of evolution or mecha runes. Each public entry point fills the bound properties,
 * records the case in EnableItemState and opens the same message box. For a character or pet it
 * also loads a prefab asynchronously and places a copy under a model group, with configured scale,
 * position and rotation. FinishClaim, bound to ConfirmCommand, closes the box and destroys the
 * shown model; for the two unlock cases it then opens a follow-up box. At most one model copy
 * exists at a time, held in currentModel.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Gravity.IxvoVia;
using Gravity.DataBinding;

using UnityEngine;

public class GeneralRewardPopViewModel : BindableMonoBehaviour
{
    /// <summary>
    /// Cast to int for EnableItemState, so the values follow declaration order from 0 to 3, and
    /// reordering changes what bound views receive.
    /// </summary>
    private enum ItemState
    {
        UnlockNewCharacter,
        UnlockEnchant,
        UnlockEvolve,
        UnlockMechaRunes,
    }

    private const string BindName = "GeneralRewardPopViewModel";

    #region Model Item Property
    private GameObject currentModel;

    /// <summary>
    /// Rotation applied to a character copy; a pet copy uses petRotationOffset instead.
    /// </summary>
    [SerializeField, Rotation]
    private Quaternion rotationOffset;
    [SerializeField, Rotation]
    private Quaternion petRotationOffset;
    /// <summary>
    /// Multiplied axis by axis with the prefab's own local scale, so a prefab at (1, 1, 1) becomes
    /// (100, 100, 100).
    /// </summary>
    [SerializeField]
    private Vector3 scaleFactor = new Vector3(100, 100, 100);
    [SerializeField]
    private Vector3 positionOffset = new Vector3(0, 0, 200);
    [SerializeField]
    private Vector3 petScaleFactor = new Vector3(200, 200, 200);
    [SerializeField]
    private Vector3 petPositionOffset = new Vector3(0, 0, 200);

    public ICommand ConfirmCommand { get; private set; }
    #endregion

    private int confirmButton;
    public int ConfirmButton
    {
        get { return confirmButton; }
        set { this.SetProperty(ref confirmButton, value, "ConfirmButton"); }
    }

    private int enableItemState;
    public int EnableItemState
    {
        get { return enableItemState; }
        set { this.SetProperty(ref enableItemState, value, "EnableItemState"); }
    }

    private string name;
    public string Name
    {
        get { return name; }
        set { this.SetProperty(ref name, value, "Name"); }
    }

    private string description;
    public string Description
    {
        get { return description; }
        set { this.SetProperty(ref description, value, "Description"); }
    }

    private string gradeIconName;
    public string GradeIconName
    {
        get { return gradeIconName; }
        set { this.SetProperty(ref gradeIconName, value, "GradeIconName"); }
    }

    private string iconName;
    public string IconName
    {
        get { return iconName; }
        set { this.SetProperty(ref iconName, value, "IconName"); }
    }

    #region MonoBehaviour
 
    void Start()
    {
        ConfirmCommand = new RelayCommand(FinishClaim);

        BindUtility.AddSource(this, BindName);
    }

    void OnDestroy()
    {
        // The model copy lives outside this object, so it is destroyed here as well.
        if (currentModel != null)
        {
            Destroy(currentModel);
            currentModel = null;
        }
        BindUtility.RemoveSource(this);
    }
    #endregion

    private void FinishClaim()
    {
        MessageBoxManager.Instance.Close("GeneralRewardMessagebox", true);
        if (currentModel != null)
        {
            Destroy(currentModel);
            currentModel = null;
        }

        // Passes two successive values through SetProperty, a step up and then back to 0. Views
        // bound to ConfirmButton see a change on each confirm, while the stored value stays 0.
        ConfirmButton++;
        ConfirmButton = 0;

        // Checked after the reward box is closed, so the follow-up box opens in its place; the
        // other two states open nothing.
        if (EnableItemState == (int)ItemState.UnlockEvolve)
        {
            MessageBoxManager.Instance.Open("MechaEvolutionMessageBox", new MessageBoxManager.MessageBoxArgs());
        }
        else if (EnableItemState == (int)ItemState.UnlockMechaRunes)
        {
            MessageBoxManager.Instance.Open("MechaRunesMessageBox", new MessageBoxManager.MessageBoxArgs());
        }

        PlayGetRewardAudio();
    }

    /// <summary>
    /// Only character and pet types are handled. Any other type returns before the state changes or
    /// the box opens.
    /// </summary>
    public void ClaimNewCharacter(IGrowthUpItemModel itemModel)
    {
        if (itemModel.ModelItemType == ItemType.Character)
        {
            GradeIconName = itemModel.GradeImageName;
            Name = itemModel.Name;
           
            string path = "MainMenuPrefabs/Characters/";

            // The box opens right away while the prefab loads in the coroutine; the model appears
            // when LoadCharacterModelSuccess runs.
            StartCoroutine(LoadModelPrefabAsync(path + itemModel.AssetName, LoadCharacterModelSuccess));
        }
        else if (itemModel.ModelItemType == ItemType.Pet)
        {
            GradeIconName = itemModel.GradeImageName;
            Name = itemModel.Name;

            string path = "MainMenuPrefabs/Pets/";

            StartCoroutine(LoadModelPrefabAsync(path + itemModel.AssetName, LoadPetModelSuccess));
        }
        else
        {
            return;
        }

        EnableItemState = (int)ItemState.UnlockNewCharacter;
        MessageBoxManager.Instance.Open("GeneralRewardMessagebox", new MessageBoxManager.MessageBoxArgs());
    }

    public void EnchantSuccess(string iconName, string desc)
    {
        IconName = iconName;
        Description = desc;

        EnableItemState = (int)ItemState.UnlockEnchant;
        MessageBoxManager.Instance.Open("GeneralRewardMessagebox", new MessageBoxManager.MessageBoxArgs());
    }

    public void UnlockEvolveSystem()
    {
        EnableItemState = (int)ItemState.UnlockEvolve;
        MessageBoxManager.Instance.Open("GeneralRewardMessagebox", new MessageBoxManager.MessageBoxArgs());
    }

    public void UnlockMechaSkillRunes()
    {
        EnableItemState = (int)ItemState.UnlockMechaRunes;
        MessageBoxManager.Instance.Open("GeneralRewardMessagebox", new MessageBoxManager.MessageBoxArgs());
    }

    private void LoadCharacterModelSuccess(GameObject prefab)
    {
        // Removes any earlier copy, for example from a second claim made before this load
        // finished, so only one model stays attached.
        if (currentModel != null)
        {
            Destroy(currentModel);
            currentModel = null;
        }

        GameMainMenuModelManager modelMan = GameMainMenuModelManager.GetInstance();
        modelMan.ActiveModelGroup("NewCharacterModel", true);
        GameObject parentModel = modelMan.GetItemModel("NewCharacterModel");

        currentModel = GameObject.Instantiate(prefab);
        currentModel.transform.parent = parentModel.transform;

        // Scales from the prefab's own scale rather than the copy's. A prefab at (0.5, 0.5, 0.5)
        // with a factor of (100, 100, 100) shows at (50, 50, 50).
        Vector3 characterModelScale = prefab.transform.localScale;
        characterModelScale = new Vector3(characterModelScale.x * scaleFactor.x, characterModelScale.y * scaleFactor.y, characterModelScale.z * scaleFactor.z);
        currentModel.transform.localScale = characterModelScale;

        currentModel.transform.localPosition = positionOffset;
        // Position is set relative to the parent, but rotation is set in world space.
        currentModel.transform.rotation = rotationOffset;

        //Change GameObject Layer
        ChangeModelLayer(currentModel.transform);
    }

    private void LoadPetModelSuccess(GameObject prefab)
    {
        if (currentModel != null)
        {
            Destroy(currentModel);
            currentModel = null;
        }

        GameMainMenuModelManager modelMan = GameMainMenuModelManager.GetInstance();
        modelMan.ActiveModelGroup("NewPetModel", true);
        GameObject parentModel = modelMan.GetItemModel("NewPetModel");

        currentModel = GameObject.Instantiate(prefab);
        currentModel.transform.parent = parentModel.transform;

        Vector3 petModelScale = prefab.transform.localScale;
        // Same axis-by-axis product as for characters, using the pet factor: (1, 1, 1) times (200,
        // 200, 200) gives (200, 200, 200).
        petModelScale = new Vector3(petModelScale.x * petScaleFactor.x, petModelScale.y * petScaleFactor.y, petModelScale.z * petScaleFactor.z);
        currentModel.transform.localScale = petModelScale;

        currentModel.transform.localPosition = petPositionOffset;
        currentModel.transform.rotation = petRotationOffset;

        //Change GameObject Layer
        ChangeModelLayer(currentModel.transform);
    }

    private void ChangeModelLayer(Transform model)
    {
        if (model == null)
        {
            return;
        }

        // Only the root and its direct children move to the UI layer; deeper descendants keep
        // their layer.
        model.gameObject.layer = LayerMask.NameToLayer("UI");
        foreach (Transform childNode in model)
        {
            childNode.gameObject.layer = LayerMask.NameToLayer("UI");
        }
    }

    private IEnumerator LoadModelPrefabAsync(string path, Action<GameObject> callBack)
    {
        // Loads from a Resources path built by the caller, such as the characters folder plus the
        // asset name.
        ResourceRequest request = Resources.LoadAsync(path, typeof(GameObject));
        yield return request;

        GameObject modelPrefab = request.asset as GameObject;

        if (callBack != null)
        {
            callBack(modelPrefab);
        }
    }

    private void PlayExitAudio()
    {
        if (GameAudioManager.GetInstance())
        {
            GameAudioManager.GetInstance().PlaySingleAudio(AudioName.Exit_Click);
        }
    }

    private void PlayGetRewardAudio()
    {
        if (GameAudioManager.GetInstance())
        {
            GameAudioManager.GetInstance().PlaySingleAudio(AudioName.Acquire);
        }
    }
}
