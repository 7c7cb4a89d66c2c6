/*
 * Shows a road segment only while the player is inside a sensor span. The road starts hidden. The
 * enter sensor registers this segment with LevelManager and reveals the road if the player is
 * boost-moving, and the exit sensor clears that registration and hides the road again.
 */
using UnityEngine;

public class BrokenRoad : MonoBehaviour
{
    public GameObject road;

    public SensorController enterTrigger;

    public SensorController exitTrigger;

    private void Awake()
    {
        road.SetActive(false);
        enterTrigger.TriggerEnter += EnterTrigger;
        exitTrigger.TriggerExit += ExitTrigger;
    }

    public void EnableRoad()
    {
        road.SetActive(true);
    }

    public void DisableRoad()
    {
        road.SetActive(false);
    }

    private void EnterTrigger(Collider other)
    {
        if (LevelManager.Instance)
        {
            LevelManager.Instance.currentBrokenRoad = this;
        }
        if (PlayerController.Instance.IsBoostMoving)
        {
            road.SetActive(true);
        }
    }

    private void ExitTrigger(Collider other)
    {
        if (LevelManager.Instance)
        {
            LevelManager.Instance.currentBrokenRoad = null;
        }
        road.SetActive(false);
    }
}
