/*
 * Looks up menu cameras by group name to switch them on or off or reposition them. Start registers
 * each CameraGroupItem from the inspector in a dictionary and deactivates the cameras not flagged
 * initEnable; every lookup goes through that dictionary, so Start must have run before any call,
 * and unknown names are ignored. A static instance is set in Awake, cleared in OnDisable and
 * otherwise found by searching the scene. The string constants are group names for callers to pass
 * in.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class MainMenuCameraGroupManager : MonoBehaviour
{

    public const string PlayerDetailInfoString = "PlayerDetailInfoCamera";

    public const string RoomCameraString = "RoomCamera";
    public const string GetGoodsShowString = "GetGoodsShow";
    public const string FirstPayPetCameraString = "FirstPayPetCamera";
    public const string PockerCameraString = "PockerCamera";
    public const string LotteryTreasureCameraString = "LotteryTreasureCamera";
    public const string StoryModelRoleCameraString = "StoryModelRoleCamera";
    public const string LotteryTreasureOpenCameraString = "LotteryTreasureOpenCamera";

    public const string LotteryPetCameratring = "LotteryPetCamera";
    public const string EndlessBoxCamera = "EndlessBoxCamera";

    public const string MechaEvolveCamera = "MechaEvolveCamera";
    public const string MainMenuCharacter = "MainMenuCharacter";
    public const string CharacterPanel = "CharacterPanel";
    public const string MechaPanel = "MechaPanel";

    public const string TimeGachaboxCamera = "TimeGachaboxCamera";

    public const string GachaboxIdleCamera = "GachaboxIdleCamera";

    public const string RolePanel = "RolePanel";

    [Header("Room Camera Args")]
    public MoveToTargetEffect.MoveToTargetTargetArgs enterMainMenuArgs;
    public MoveToTargetEffect.MoveToTargetTargetArgs enterGrowthMenuArgs;


    [Header("Camera Group Args")]

    public CameraGroupItem[] cameraGroup;

    private Dictionary<string, CameraGroupItem> cameraGroupDictionary;

    private static MainMenuCameraGroupManager instance;
    /// <summary>
    /// Returns the cached instance or, after OnDisable cleared it, searches the scene with
    /// FindObjectOfType, which finds only active objects and returns null if none is found.
    /// </summary>
    public static MainMenuCameraGroupManager GetInstance()
    {
        if (instance == null)
        {
            instance = FindObjectOfType<MainMenuCameraGroupManager>();
        }

        return instance;
    }

    private void Awake()
    {
        instance = this;
    }

    void OnDisable()
    {
        // Clearing it on disable makes GetInstance search again instead of handing out a disabled
        // manager.
        instance = null;
    }

    void Start()
    {
        cameraGroupDictionary = new Dictionary<string, CameraGroupItem>();
        foreach (var cameraGroupItem in cameraGroup)
        {
            if (!cameraGroupItem.initEnable)
            {
                // Cameras not flagged initEnable start with their GameObject switched off.
                cameraGroupItem.camera.gameObject.SetActive(false);
            }

            // Group names must be unique: Dictionary.Add throws on a repeated name, and the
            // remaining items are then not registered.
            cameraGroupDictionary.Add(cameraGroupItem.groupName, cameraGroupItem);
        }
    }

    public CameraGroupItem GetCameraGroup(string name)
    {
        CameraGroupItem cameraGroupItem = null;
        // Returns null for an unknown name instead of throwing.
        cameraGroupDictionary.TryGetValue(name, out cameraGroupItem);
        return cameraGroupItem;
    }

    public void SetCameraGroupActive(string name, bool isActive)
    {
        CameraGroupItem cameraGroupItem = null;
        if (cameraGroupDictionary.TryGetValue(name, out cameraGroupItem))
        {
            cameraGroupItem.camera.gameObject.SetActive(isActive);
        }
    }

    public void SetCameraTransform(string name, Vector3 position, Vector3 rotation, Vector3 scale)
    {
        CameraGroupItem cameraGroupItem = null;
        if (cameraGroupDictionary.TryGetValue(name, out cameraGroupItem))
        {
            Transform t = cameraGroupItem.camera.transform;

            t.position = position;
            // rotation is taken as Euler angles in degrees; position is set in world space while
            // scale is local.
            t.rotation = Quaternion.Euler(rotation);
            t.localScale = scale;
        }
    }

    /// <summary>
    /// Local positions for the evolve camera: UpdateEvolveCameraPosition picks evolveMaxCamera when
    /// isMax is true and evolveNormaCamera otherwise.
    /// </summary>
    public Vector3 evolveNormaCamera = new Vector3(3.71f, -6.55f, -10f);
    public Vector3 evolveMaxCamera = new Vector3(0f, -6.55f, -10f);
    public void UpdateEvolveCameraPosition(bool isMax)
    {
        string name = MainMenuCameraGroupManager.MechaEvolveCamera;
        CameraGroupItem cameraGroupItem = null;
        if (cameraGroupDictionary.TryGetValue(name, out cameraGroupItem))
        {
            Transform t = cameraGroupItem.camera.transform;
            // Sets localPosition, unlike SetCameraTransform's world position, so the value is
            // relative to the camera's parent.
            t.localPosition = isMax ? evolveMaxCamera : evolveNormaCamera;
        }
    }
    /// <summary>
    /// Serializable so it can be filled in the inspector; groupName is the dictionary key.
    /// </summary>
    [Serializable]
    public class CameraGroupItem
    {
        public bool initEnable;
        public string groupName;
        public Camera camera;
    }
}
