/*
 * Static hub for game-wide notifications. Each event can only be raised inside this class, so
 * senders call the matching Dispatch method, which passes its argument to the subscribers and does
 * nothing when there are none. packageCloseCall is a plain field rather than an event, so any code
 * can replace or clear it (EnterEndlessLevel sets it to null), and it holds one callback chain at
 * a time.
 */
using System;

/// <summary>Game-wide events: listeners subscribe to the events, senders call the Dispatch methods.</summary>
public static class GlobleEvent
{
    /// <summary>Called when the popped-up bundle closes (the next bundle in a chain sets it again).</summary>
    public static Action packageCloseCall;

    /// <summary>
    /// Listeners add and remove handlers with += and -=; only this class can invoke them.
    /// </summary>
    public static event Action changePackageState;
    public static event Action<CharacterItemModel> UpdateMainMenuPackageButton;
    public static event Action<CharacterItemModel> ChangeCharacter;
    public static event Action<bool> GamePause;
    public static event Action StartAnimtionOver;
    public static event Action SkillEnd;
    public static event Action LuckDrawCountdown;
    public static event Action CloseTimeGachaboxMessageBox;
    public static event Action ShowWeaponBattle;
    public static event Action<string> OpenUI;
    public static event Action<string> CloseUI;

    public static void DispatchPackageClose()
    {
        // Copied to a local first, so the null check and the call use the same delegate even if
        // the field is reassigned between them, for example by the callback chain itself.
        Action call = packageCloseCall;
        if (call != null)
        {
            call();
        }
    }

    public static void DispatchChangePackageState()
    {
        // The other Dispatch methods read the event field once and invoke that delegate, so a
        // handler that unsubscribes during the call does not change the current invocation list.
        if (changePackageState != null)
        {
            changePackageState();
        }
    }

    public static void DispatchUpdateMainMenuPackageButton(CharacterItemModel item)
    {
        if (UpdateMainMenuPackageButton != null)
        {
            UpdateMainMenuPackageButton(item);
        }
    }

    public static void DispatchChangeCharacter(CharacterItemModel item)
    {
        if (ChangeCharacter != null)
        {
            ChangeCharacter(item);
        }
    }

    public static void DisPatchGamePause(bool pause)
    {
        if (GamePause != null)
        {
            GamePause(pause);
        }
    }

    public static void DisPatchStartAnimtionOver()
    {
        if (StartAnimtionOver != null)
        {
            StartAnimtionOver();
        }
    }

    public static void DisPatchSkillEnd()
    {
        if (SkillEnd != null)
        {
            SkillEnd();
        }
    }

    public static void DispatchLuckDrawCountdown()
    {
        if (LuckDrawCountdown != null)
        {
            LuckDrawCountdown();
        }
    }

    public static void DispatchCloseTimeGachaboxMessageBox()
    {
        if (CloseTimeGachaboxMessageBox != null)
        {
            CloseTimeGachaboxMessageBox();
        }
    }

    public static void DispatchShowWeaponBattle()
    {
        if (ShowWeaponBattle != null)
        {
            ShowWeaponBattle();
        }
    }

    /// <summary>
    /// Every OpenUI subscriber receives the same menu name unchanged.
    /// </summary>
    public static void DispatchOpenUI(string menuName)
    {
        if (OpenUI != null)
        {
            OpenUI(menuName);
        }
    }

    public static void DispatchCloseUI(string menuName)
    {
        if (CloseUI != null)
        {
            CloseUI(menuName);
        }
    }
}
