/*
 * MonoBehaviour whose constructor and OnEnable hook do nothing.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class LevelModeController : MonoBehaviour
{

    public LevelModeController()
    {
    }

    private void OnEnable()
    {
    }
}
