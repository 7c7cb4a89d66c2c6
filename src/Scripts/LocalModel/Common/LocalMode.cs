using System;
using Gravity.IxvoVia;
using UnityEngine;

/// <summary>
/// State of the offline (local) game mode: the selected actor, level and bundle,
/// the confirm dialog's texts and callbacks, and buying with the player's currencies.
/// </summary>
public class LocalMode
{
    private static LocalMode instance;

    public static LocalMode Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new LocalMode();
            }
            return instance;
        }
    }

    /// <summary>The level being played (or about to be).</summary>
    public int levelID;

    /// <summary>True while the player is in a level rather than in the menus.</summary>
    public bool InLevel;

    /// <summary>True when the open bundle was opened from the in-game package button.</summary>
    public bool isClickInGamePackage;

    /// <summary>The bundle currently popped up.</summary>
    public PackageCategoryFlag CurrentPackage = PackageCategoryFlag.None;

    /// <summary>The selected character.</summary>
    public CharacterItemModel CurrentActor;

    public string DialogTitle;
    public string DialogDesc;
    public Action DialogOKCall;
    public Action DialogCancelCall;

    /// <summary>Name of the dialog prefab under Resources.</summary>
    public const string DialogPrefabName = "Dialog";

    /// <summary>Attack bonus of the weapon that the current actor has equipped.</summary>
    public float WeaponATK
    {
        get
        {
            if (CurrentActor == null || string.IsNullOrEmpty(CurrentActor.ItemID) || DataLoader.Instance == null)
            {
                return 0f;
            }
            gamedef.ActorDefine actor = DataLoader.Instance.GetActor(CurrentActor.ItemID);
            if (actor == null)
            {
                return 0f;
            }
            SaveDataManager.WeaponData weaponData = BaseSingleton<SaveDataManager>.Instance.GetEquipWeapon(actor.ID);
            if (weaponData == null)
            {
                return 0f;
            }
            gamedef.WeaponDefine weapon = WeaponConfigHelper.Instance.Get(weaponData.weaponID);
            return weapon != null ? weapon.ATK : 0f;
        }
    }

    /// <summary>The price of a shop row for the player's mobile operator (CM / CU / CT columns).</summary>
    public static float GetPriceByOperator(System.Collections.Generic.IList<float> price)
    {
        if (price == null || price.Count == 0)
        {
            return 0f;
        }
        int index = 0;
        SDKManager sdk = SDKManager.Instance;
        if (sdk != null)
        {
            switch (sdk.OperatorType)
            {
                case SDKManager.OperatorTypeEnum.CU:
                    index = 1;
                    break;
                case SDKManager.OperatorTypeEnum.CT:
                    index = 2;
                    break;
            }
        }
        return price[Mathf.Min(index, price.Count - 1)];
    }

    public void CheckBuy(decimal price, CurrencyType currency, Action onSuccess, int shopPoint = 0, Action onFailed = null)
    {
        CheckBuy((float)price, currency, onSuccess, shopPoint, onFailed);
    }

    public void CheckBuy(int price, CurrencyType currency, Action onSuccess, int shopPoint = 0, Action onFailed = null)
    {
        CheckBuy((float)price, currency, onSuccess, shopPoint, onFailed);
    }

    /// <summary>
    /// Pays <paramref name="price"/> and then calls <paramref name="onSuccess"/>; calls <paramref name="onFailed"/>
    /// when the player cannot pay. Gold and diamonds come from the local account; CNY goes to the
    /// operator's billing at <paramref name="shopPoint"/>.
    /// </summary>
    public void CheckBuy(float price, CurrencyType currency, Action onSuccess, int shopPoint = 0, Action onFailed = null)
    {
        if (currency == CurrencyType.CNY)
        {
            SDKManager sdk = SDKManager.Instance;
            if (sdk == null)
            {
                Debug.LogWarning("LocalMode.CheckBuy: no billing available");
                if (onFailed != null)
                {
                    onFailed();
                }
                return;
            }
            sdk.Pay(shopPoint, result =>
            {
                if (result == SDKManager.PayResultEnum.Success)
                {
                    if (onSuccess != null)
                    {
                        onSuccess();
                    }
                }
                else if (onFailed != null)
                {
                    onFailed();
                }
            });
            return;
        }

        LocalServerService server = LocalServerService.Instance;
        if (server == null || !server.CanAfford(currency, price))
        {
            if (server != null)
            {
                server.NotifyPaymenError(currency, price);
            }
            if (onFailed != null)
            {
                onFailed();
            }
            return;
        }

        server.Spend(currency, Mathf.CeilToInt(price));
        server.SavePlayer();
        server.SyncPlayer();
        if (onSuccess != null)
        {
            onSuccess();
        }
    }

    /// <summary>Opens the confirm dialog (DialogController) with these texts and callbacks.</summary>
    public void ShowDialog(string title, string desc, Action onOK, Action onCancel)
    {
        DialogTitle = title;
        DialogDesc = desc;
        DialogOKCall = onOK;
        DialogCancelCall = onCancel;

        if (GameObject.Find("GameGUI") == null)
        {
            Debug.LogWarningFormat("LocalMode.ShowDialog: no GameGUI to show \"{0}\"", desc);
            return;
        }
        GameObject prefab = Resources.Load<GameObject>(DialogPrefabName);
        GameObject dialog = prefab != null ? UnityEngine.Object.Instantiate(prefab) : new GameObject(DialogPrefabName);
        if (dialog.GetComponent<DialogController>() == null)
        {
            dialog.AddComponent<DialogController>();
        }
    }
}
