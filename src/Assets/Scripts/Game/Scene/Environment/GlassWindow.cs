/*
 * Drives a glass window with left, center and right panes, each watched by a SensorController.
 * Start subscribes one handler per pane. When a pane's sensor fires, that pane is hidden, the
 * single shared brokenFx is moved to the matching anchor and played, and the time-scale effect is
 * switched on. ActiveInstance and Kill let the GameElementController pool reuse the window.
 */
using UnityEngine;

public class GlassWindow : MonoBehaviour, IRecyclableInstance, IDynamicGroupElement
{
    public SensorController leftWindow;

    public SensorController rightWindow;

    public SensorController centerWindow;

    /// <summary>
    /// Anchors where the shared break effect is placed for each pane.
    /// </summary>
    public Transform left, center, right;

    public TimeScaleController timeScale;

    public ParticleSystem brokenFx;

    public GameObject GameObject
    {
        get
        {
            return gameObject;
        }
    }

    /// <summary>
    /// Runs once per object lifetime, so pooled reuse does not subscribe the handlers a second
    /// time.
    /// </summary>
    private void Start()
    {
        leftWindow.TriggerEnter += LeftWindowTriggerEnter;
        rightWindow.TriggerEnter += RightWindowTriggerEnter;
        centerWindow.TriggerEnter += CenterWindowTriggerEnter;
    }

    /// <summary>
    /// Returns the window to the pool when a GameElementController exists and otherwise just
    /// deactivates it.
    /// </summary>
    public void Kill()
    {

        if (GameElementController.Instance)
        {
            GameElementController.Instance.pool.SetFreeObject(gameObject);
        }
        else
        {
            DeActiveInstance();
        }
    }

    private void CenterWindowTriggerEnter(Collider obj)
    {
        if (GameAudioManager.GetInstance()) ;

        // One particle system serves all three panes, so breaking another pane moves the effect
        // and restarts it.
        centerWindow.gameObject.SetActive(false);
        if (brokenFx)
        {
            brokenFx.transform.position = center.transform.position;
            brokenFx.gameObject.SetActive(true);
            brokenFx.Play();
        }
        if (timeScale)
        {
            timeScale.EnableTimeScale(true);
        }
    }

    private void RightWindowTriggerEnter(Collider obj)
    {
        if (GameAudioManager.GetInstance()) ;

        rightWindow.gameObject.SetActive(false);
        if (brokenFx)
        {
            brokenFx.transform.position = right.transform.position;
            brokenFx.gameObject.SetActive(true);
            brokenFx.Play();
        }
        if (timeScale)
        {
            timeScale.EnableTimeScale(true);
        }
    }

    private void LeftWindowTriggerEnter(Collider obj)
    {
        if (GameAudioManager.GetInstance()) ;

        leftWindow.gameObject.SetActive(false);
        if (brokenFx)
        {
            brokenFx.transform.position = left.transform.position;
            brokenFx.gameObject.SetActive(true);
            brokenFx.Play();
        }
        if (timeScale)
        {
            timeScale.EnableTimeScale(true);
        }
    }

    /// <summary>
    /// Restores all three panes and hides the break effect, so a reused window starts out whole.
    /// </summary>
    public void ActiveInstance()
    {
        gameObject.SetActive(true);
        leftWindow.gameObject.SetActive(true);
        rightWindow.gameObject.SetActive(true);
        centerWindow.gameObject.SetActive(true);
        if (brokenFx)
        {
            brokenFx.gameObject.SetActive(false);
        }
    }


    public void DeActiveInstance()
    {
        gameObject.SetActive(false);
    }

    
}
