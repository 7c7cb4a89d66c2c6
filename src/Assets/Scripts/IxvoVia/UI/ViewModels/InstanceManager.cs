/*
 * Holds a single shared reference to a component with direct links to many view models and the
 * event system, so other code can reach them through Instance.
 */
using UnityEngine;
using Gravity.DataBinding;

public class InstanceManager : MonoBehaviour
{
    public ShopViewModel shopViewModel;
    public MainMenuViewModel mainMenu;
    public RoleViewModel roleViewModel;
    public MechaViewModel mechaViewModel;
    public LevelNodeViewModel levelNode;
    public StarTreasureViewModel starTreasureViewModel;
    public CollectFragmentViewModel collectFragment;
    public CollectRewardViewModel collectReward;
    public RuleViewModel ruleViewModel;
    public GeneralRewardPopViewModel generalReward;
    public ItemInfoViewModel itemInfoViewModel;
    public ToastViewModel toast;
    public LadderViewModel ladderViewModel;
    public GameObject eventSystem;

    internal bool lockUnlockSlotAction = false;

    private static InstanceManager instance;

    /// <summary>
    /// Falls back to a scene search when Awake has not run yet. After OnDestroy clears the field,
    /// the next access searches again.
    /// </summary>
    public static InstanceManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = GameObject.FindObjectOfType<InstanceManager>();
            }

            return instance;
        }
    }

	void Awake()
	{
		// Awake sets the field unconditionally, so the last InstanceManager to wake becomes the
		// shared one.
		instance = this;
	}

    void OnDestroy()
    {
        instance = null;
    }
}
