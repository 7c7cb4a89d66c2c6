/*
 * Start game menu that fills a MissionInfo with fixed sample values and registers it and itself as
 * binding sources. It also hooks its enter and exit callbacks into ScreenManager's "StartGameMenu"
 * state. Entering the state spawns the selected character prefab under characterNode, exiting
 * destroys it, and Back switches to "MainMenu".
 */
using UnityEngine;

public class StartGameMenu : MonoBehaviour
{
    public MissionInfo missionInfo;
    public GameObject[] characterPrefabs;
    public Transform characterNode;

    private GameObject currentCharacter;
    private int characterIndex;

    public Gravity.DataBinding.ICommand PlayCommand { get; private set; }

    public Gravity.DataBinding.ICommand BackCommand { get; private set; }

    private void Start()
    {
        // LoadData replaces any missionInfo set in the Inspector with a new object before it is
        // registered.
        LoadData();

        PlayCommand = new Gravity.DataBinding.RelayCommand(StartRace);
        BackCommand = new Gravity.DataBinding.RelayCommand(Back);

        var bindingManager = Gravity.DataBinding.BindingManager.Instance;
        bindingManager.AddSource(missionInfo, "MissionInfo");
        bindingManager.AddSource(this, "StartGameMenu");

        var screenManager = ScreenManager.Instance;
        screenManager.RegisterStateEvent("StartGameMenu", EnterMenu, ExitMenu);
    }

    private void OnDestroy()
    {
        var bindingManager = Gravity.DataBinding.BindingManager.Instance;
        if (bindingManager != null)
        {
            bindingManager.RemoveSource(missionInfo);
            bindingManager.RemoveSource(this);
        }

        var screenManager = ScreenManager.Instance;
        if (screenManager != null)
        {
            screenManager.UnregisterStateEvent("StartGameMenu", EnterMenu, ExitMenu);
        }
    }

    private void LoadData()
    {
        this.missionInfo = new MissionInfo();
        this.missionInfo.Mission = "LEVEL 20 Minion Beach";
        this.missionInfo.Description = "Collect 200 Bananas without\n the Fluffy Unicorn";
        this.missionInfo.GoalIcon = "angry-birds";
        this.missionInfo.ScoreA = 200;
        this.missionInfo.ScoreB = 400;
        this.missionInfo.ScoreC = 600;

    }

    private void EnterMenu()
    {
        // characterIndex is only read in this class, so it stays 0 and the first prefab is used;
        // the array must not be empty.
        currentCharacter = (GameObject)Instantiate(characterPrefabs[characterIndex]);
        currentCharacter.transform.SetParent(characterNode, false);
        // SetParent with worldPositionStays false keeps the local values, and zeroing the position
        // then places the character on the node.
        currentCharacter.transform.localPosition = Vector3.zero;
    }

    private void ExitMenu()
    {
        Destroy(currentCharacter);
    }

    private void Back()
    {
        ScreenManager.Instance.ChangeState("MainMenu");
    }

    private void StartRace()
    {
    }
}
