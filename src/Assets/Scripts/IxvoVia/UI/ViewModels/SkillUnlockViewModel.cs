/*
 * Holds a skill model for a skill-unlock message box and exposes its name, description and icon to
 * bindings, and registers itself as a binding source under "SkillUnlockViewModel".
 */
using UnityEngine;
using UnityEngine.UI;

using Gravity.DataBinding;

public class SkillUnlockViewModel : BindableMonoBehaviour
{
    private const string BindName = "SkillUnlockViewModel";

    private ISkillModel skillItem;

    /// <summary>
    /// Each getter reads skillItem, which only PopSkillUnlockMessageBox sets.
    /// </summary>
    public string SkillDescName
    {
        get { return skillItem.SkillDescName; }
    }

    public string SkillDescInfo
    {
        get { return skillItem.SkillDescInfo; }
    }

    public string SkillIconName
    {
        get { return skillItem.SkillIconName; }
    }

    public ICommand ExitCommand { get; private set; }

    void Start()
    {
        ExitCommand = new RelayCommand(ExitMessageBox);

        BindingManager bm = BindingManager.Instance;

        if (bm != null)
        {
            bm.AddSource(this, BindName);
        }
    }

    void OnDestroy()
    {
        BindingManager bm = BindingManager.Instance;

        if (bm != null)
        {
            bm.RemoveSource(this);
        }
    }

    private void ExitMessageBox()
    {
    }

    public void PopSkillUnlockMessageBox(ISkillModel skillItem)
    {
        // A null skill is ignored, so the previous skill and the bound values stay as they were.
        if(skillItem == null)
        {
            return;
        }

        this.skillItem = skillItem;

        // Refreshes all three getters, since none of them raises its own change notice.
        NotifyAllPropertiesChanged();
    }

}
