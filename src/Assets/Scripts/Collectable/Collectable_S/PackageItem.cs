/*
 * Pickup that opens a package panel when collected and pauses the level while the panel is shown.
 * Start turns the weights in configs into cumulative probabilities. When GameData reports no valid
 * package, the item is only recycled. Otherwise GameDropPackage receives callbacks: on entry they
 * lock pause, hide the pause button and switch to PauseState, and on exit they undo all three. In
 * endless levels, ActiveInstance keeps the item hidden.
 */
using Gravity.IxvoVia;
using UnityEngine;

public class PackageItem : CollectableItem
{
    [System.Serializable]
    public class PackageConfig
    {
        public PackageCategoryFlag category;
        public float probabilityWeight;

        internal float normalizedProbability;
    }


    public PackageConfig[] configs;

    void Start()
    {
        float weight = 0f;

        foreach (var c in configs)
        {
            weight += c.probabilityWeight;
        }
        // A zero total would divide by zero, so the probabilities are left at 0.
        if (weight == 0f)
        {
            Debug.LogError("Invalid weight", gameObject);
            return;
        }

        float start = 0f;
        foreach (var c in configs)
        {
            // Cumulative: weights 1 and 3 give 0.25 and 1.0, so the last entry ends at 1.
            c.normalizedProbability = (c.probabilityWeight / weight) + start;
            start += c.probabilityWeight / weight;
        }
    }

    protected override void CollectionAction()
    {
        if (!GameData.Instance.CheckPackageValid())
        {
            Kill();
            return;
        }

        GameData.Instance.CollectPackage();
        GameMain.Instance.GameDropPackage(EnterPackagePanel, ExitPackagePanel);

        Kill();
    }

    public override void ActiveInstance()
    {
        if(LevelManager.Instance.levelType == LevelType.EndlessLevel)
        {
            gameObject.SetActive(false);
        }
        else
        {
            base.ActiveInstance();
        }

    }
    private void EnterPackagePanel()
    {
        GamePropManager.Instance.gameResumeViewModel.lockPause = true;
        GameGUIInstance.Instance.pauseButton.SetActive(false);
        LevelStateMachine.GetInstance().ChangeState("PauseState");
    }

    private void ExitPackagePanel()
    {
        GamePropManager.Instance.gameResumeViewModel.lockPause = false;
        GameGUIInstance.Instance.pauseButton.SetActive(true);
        LevelStateMachine.GetInstance().ChangeState("NormalState");
    }
}
