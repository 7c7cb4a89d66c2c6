/*
 * Drives the opening cartoon screen through two bound commands: one loads the MainMenu scene, and
 * the other counts taps. On the 20th tap it sets the server tutorial and trigger-tutorial states
 * to the largest values of their types and turns off forced tutorials. Start also registers the
 * binding source and records the cartoon stage, and OnDestroy removes the source.
 */
using Gravity.DataBinding;
using Gravity.IxvoVia;
using System;

public class StartCartoonViewModel : BindableMonoBehaviour
{
    const string BindName = "StartCartoonViewModel";

    public ICommand SkipCommand { get; private set; }

    private int skipTutorialCount;
    private int targetTapCount = 20;

    void Start()
    {
        SkipCommand = new RelayCommand(SkipCartoon);
        // The predicate reports the command unavailable once skipTutorialCount reaches
        // targetTapCount.
        SkipTutorialCommand = new RelayCommand(SkipTutorialGuide, () => { return skipTutorialCount < targetTapCount; });
        BindingManager bindingManager = BindingManager.Instance;
        if (bindingManager != null)
        {
            bindingManager.AddSource(this, BindName);
        }

        //特殊关卡条件提示引导处理
        TutorialGuideManagerIxvoVia.Instance.SaveConditonTutorialState(ConditionTutorialStage.PlayCartoon);

    }

    void OnDestroy()
    {
        BindingManager bindingManager = BindingManager.Instance;
        if (bindingManager != null)
        {
            bindingManager.RemoveSource(this);
        }
    }

    public void SkipCartoon()
    {
        SceneLoaderManager.LoadScene("MainMenu");
    }

    public ICommand SkipTutorialCommand { get; private set; }

    private void SkipTutorialGuide()
    {
        skipTutorialCount++;
        // With targetTapCount at 20, taps 1 to 19 only raise the counter and the 20th runs this
        // block.
        if (skipTutorialCount >= targetTapCount)
        {
            ClientService.Instance.ServerService.SetTutorialState(Int32.MaxValue);
            ClientService.Instance.ServerService.SetTriggerTutorialState(UInt32.MaxValue);
            TutorialGuideManagerIxvoVia.Instance.disableForceTutorial = true;
        }
    }
}
