/*
 * Holds the bindable flags, text and commands for tutorial and input hints, registered with
 * BindingManager under "InputGuiderHint". Each setter goes through SetProperty, so bound views
 * update only on a real change. A static instance is set in Awake and cleared in OnDisable, and
 * the Instance getter searches the scene when it is empty. EnableHuntTapHint additionally switches
 * the screen effect animator between a looping red screen and an empty state. Registration happens
 * in Start and removal in OnDestroy.
 */
using UnityEngine;
using Gravity.DataBinding;

public class InputGuiderHint : BindableMonoBehaviour
{
    static readonly string BindName = "InputGuiderHint";

    bool enableLeftHint;
    bool enableRightHint;
    bool enableUpHint;
    bool enableDownHint;
    bool enableDoubleTapHint;
    bool enableSingleTapHint;

    bool enableTapBombHint;
    bool enableHuntTapHint;

    string hintDesc;
    bool enableDesc;
    bool enableSkillHint;
    bool enableTutorialHintDesc;
    bool takeWeaponSkillHint;
    bool enableWeaponHint;
    RelayCommand takeSkillCommand;
    RelayCommand exitTutorialCommand;

    private static InputGuiderHint instance;

    public bool EnableTutorialHintDesc
    {
        get
        {
            return enableTutorialHintDesc;
        }
        set
        {
            SetProperty(ref enableTutorialHintDesc, value);
        }
    }
    public RelayCommand ExitTutorialCommand
    {
        get
        {
            return exitTutorialCommand;
        }
        set
        {
            SetProperty(ref exitTutorialCommand, value);
        }
    }
    
    public RelayCommand TakeSkillCommand
    {
        get
        {
            return takeSkillCommand;
        }
        set
        {
            SetProperty(ref takeSkillCommand, value);
        }
    }

    public bool EnableSkillHint
    {
        get
        {
            return enableSkillHint;
        }
        set
        {
            SetProperty(ref enableSkillHint, value);
        }
    }

    public bool EnableDesc
    {
        get
        {
            return enableDesc;
        }
        set
        {
            SetProperty(ref enableDesc, value);
        }
    }

    public bool EnableHuntTapHint
    {
        get { return enableHuntTapHint; }
        set
        {
            // Acts only on a real change, so setting the same value again does not restart the
            // animation.
            if (!SetProperty(ref enableHuntTapHint, value))
            {
                return;
            }

            // The screen effect is absent when there is no GameGUIInstance, and the flag then only
            // changes the bound value.
            var anim = GameGUIInstance.Instance ? GameGUIInstance.Instance.screenEffect : null;
            if (anim == null)
            {
                return;
            }

            if (enableHuntTapHint)
            {
                anim.Play("RedScreenLoop", 0);
            }
            else
            {
                anim.Play("Null", 0);
            }

            // Evaluates the animator with zero time, so the switched state shows this frame.
            anim.Update(0);
        }
    }

    public string HintDesc
    {
        get
        {
            return hintDesc;
        }
        set
        {
            SetProperty(ref hintDesc, value);
        }
    }

    public bool EnableDoubleTapHint
    {
        get { return enableDoubleTapHint; }
        set
        {
            SetProperty(ref enableDoubleTapHint, value);
        }
    }

    public bool EnableTapBombHint
    {
        get { return enableTapBombHint; }
        set
        {
            SetProperty(ref enableTapBombHint, value);
        }
    }

    public bool EnableSingleTapHint
    {
        get { return enableSingleTapHint; }
        set
        {
            SetProperty(ref enableSingleTapHint, value);
        }
    }

    public bool EnableDownHint
    {
        get { return enableDownHint; }
        set
        {
            SetProperty(ref enableDownHint, value);
        }
    }

    public bool EnableUpHint
    {
        get { return enableUpHint; }
        set
        {
            SetProperty(ref enableUpHint, value);
        }
    }

    public bool EnableRightHint
    {
        get { return enableRightHint; }
        set
        {
            SetProperty(ref enableRightHint, value);
        }
    }

    public bool EnableLeftHint
    {
        get { return enableLeftHint; }
        set
        {
            SetProperty(ref enableLeftHint, value);
        }
    }
    public bool TakeWeaponSkillHint
    {
        get
        {
            return takeWeaponSkillHint;
        }
        set
        {
            SetProperty(ref takeWeaponSkillHint, value);
        }
    }
    public bool EnableWeaponHint
    {
        get
        {
            return enableWeaponHint;
        }
        set
        {
            SetProperty(ref enableWeaponHint, value);
        }
    }

    public static InputGuiderHint Instance
    {
        get
        {
            // Unity's object truth test treats a destroyed instance as missing. FindObjectOfType
            // skips inactive objects, so an instance cleared by OnDisable is not found again while
            // it stays disabled.
            if (!instance)
            {
                instance = FindObjectOfType<InputGuiderHint>();
            }

            return instance;
        }
    }

    void Awake()
    {
        instance = this;
    }

    void OnDisable()
    {
        instance = null;
    }

    void Start()
    {
        var bm = BindingManager.Instance;
        bm.AddSource(this, BindName);
    }

    void OnDestroy()
    {
        var bm = BindingManager.Instance;
        bm.RemoveSource(this);
    }
}
