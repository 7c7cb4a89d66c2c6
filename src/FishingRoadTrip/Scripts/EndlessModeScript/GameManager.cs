/*
 * Scene-level controller for the endless mode. It reloads the current scene or loads the main
 * menu, shows the pause menu and asks the level state machine to pause, and forwards revive
 * requests to the player. It also writes HP, score, gold, combo and perfect-combo values into
 * optional labels with fixed prefixes. Its static instance is found lazily, with at most one
 * search until a GameManager is disabled.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GameManager : MonoBehaviour
{
    public GameObject pauseMenu;
    public Text hpText;
    public Text scoreText;
    public Text goldText;

    private static GameManager instance = null;

    const string hpHeader = "HP: ";
    const string scoreHeader = "Score: ";
    const string goldHeader = "Gold: ";
    const string comboHeader = "Combo: ";
    const string perfectComboHeader = "PerfectCombo: ";

    public Text comboText;
    public Text perfectComboText;

    private static bool executed = false;


    public static GameManager Instance
    {
        get
        {
            // The executed flag limits the scene search to one attempt: if nothing is found, later
            // calls return null without searching again until a GameManager's OnDisable resets the
            // flag.
            if (!instance && !executed)
            {
                instance = FindObjectOfType(typeof(GameManager)) as GameManager;
                executed = true;
                if (!instance)
                {
                    Debug.Log("Can not find GameManager instance");
                }
            }

            return instance;
        }
    }

    private void Awake()
    {
        // timeScale is global and survives scene loads, so each new GameManager restores normal
        // speed whatever value an earlier scene left.
        Time.timeScale = 1.0f;
    }

    private void OnDisable()
    {
        executed = false;
        instance = null;
    }

    /// <summary>
    /// Reset Game Scene.
    /// </summary>
    public void ResetGame()
    {
        // Reloads the active scene by name, which rebuilds every scene object and so resets this
        // manager as well.
        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
    }

    /// <summary>
    /// Pause Game
    /// </summary>
    public void PauseGame()
    {
        pauseMenu.SetActive(true);
        // The menu is shown first, then the state machine switches to the state named PauseState.
        LevelStateMachine.GetInstance().ChangeState("PauseState");
    }

    /// <summary>
    /// Resume Game
    /// </summary>
    public void ResumeGame()
    {
        // Only hides the menu; unlike PauseGame, no state change is requested here.
        pauseMenu.SetActive(false);
    }

    /// <summary>
    /// Back to Main Menu
    /// </summary>
    public void ToMainMenu()
    {
        SceneManager.LoadScene("MainMenu");
    }

    public void Revive()
    {
        // Does nothing when no player instance exists.
        if (PlayerController.Instance)
        {
            PlayerController.Instance.Revive();
        }
    }

    public void UpdateHpText(int hp)
    {
        // Each label is optional and a missing reference skips the update; for example, hp 42
        // becomes "HP: 42".
        if (hpText == null)
        {
            return;
        }

        hpText.text = hpHeader + hp.ToString();
    }

    public void UpdateScoreText(int score)
    {
        if (scoreText == null)
        {
            return;
        }

        scoreText.text = scoreHeader + score.ToString();
    }

    public void UpdateGoldText(int goldNumber)
    {
        if (goldText == null)
        {
            return;
        }

        goldText.text = goldHeader + goldNumber.ToString();
    }

    public void UpdateComboText(int comboNumber)
    {
        if (comboText == null)
        {
            return;
        }

        comboText.text = comboHeader + comboNumber.ToString();
    }

    public void UpdatePerfectComboText(int perfectComboNumber)
    {
        if (perfectComboText == null)
        {
            return;
        }

        perfectComboText.text = perfectComboHeader + perfectComboNumber.ToString();
    }
}
