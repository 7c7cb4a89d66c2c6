/*
 * Makes the camera rig follow the player each LateUpdate. The goal is the player's position plus
 * offset, and x, y and z each ease from the rig's current position toward it at a per-axis rate
 * from heightSpringiness. x is kept inside horizontalBlock, and z easing can be switched off. The
 * rig also copies the player's rotation. Following pauses while the player is dead or after
 * StopCameraFollow(true), and the class keeps a static instance set in Awake or found by a scene
 * search.
 */
using UnityEngine;

public class CameraController : MonoBehaviour
{

    public Vector3 offset;
    public Quaternion rotationOffset;

    public Transform cameraInstance;

    /// <summary>
    /// Minimum (x) and maximum (y) world x the rig may take.
    /// </summary>
    public Vector2 horizontalBlock;

    Quaternion roation;

    Quaternion cameraOriginalRotation;
    Transform cachedTransform;

    float cameraMotionX;
    float cameraMotionY;
    float cameraMotionZ;

    bool horizontalMotion = false;

    bool disableForwardSmooth;

    bool isStop;

    public Vector3 heightSpringiness = Vector3.one;

    public float horizontalOffset = 1;

    void Start()
    {
        cachedTransform = transform;
        roation = cachedTransform.rotation;
    }
    void OnDisable()
    {
        instance = null;
    }


    void LateUpdate()
    {
        var playerCtrl = PlayerController.Instance;
        // Any position set by FollowTarget or ResumeFollowImmediately is overwritten here on the
        // next frame unless following is stopped or the player is dead.
        if (playerCtrl.IsDead || isStop)
            return;

        var toPos = playerCtrl.transform.position + offset;
        ApllyHorizontalSmooth(ref toPos);
        ApplyVerticalSmooth(ref toPos);

        // When disabled, z stays at player z plus offset.z with no easing.
        if (!disableForwardSmooth)
        {
            ApplyForwardSmooth(ref toPos);
        }

        cachedTransform.position = toPos;
        cachedTransform.rotation = playerCtrl.transform.rotation;
    }

    public void DiableForwardSmooth(bool flag)
    {
        disableForwardSmooth = flag;
    }

    public void StopCameraFollow(bool stop)
    {
        isStop = stop;
    }

    public void ApllyHorizontalSmooth(ref Vector3 position)
    {
        var cameraPos = cachedTransform.position;
        var playerCtrl = PlayerController.Instance;
        // The lerp factor is rate times frame time, e.g. heightSpringiness.x 5 at 0.02 s gives
        // 0.1, so a rig at x 0 with target x 10 moves to 1; this needs cachedTransform from Start.
        cameraMotionX = Mathf.Lerp(cameraPos.x, playerCtrl.transform.position.x + offset.x, heightSpringiness.x * Time.deltaTime);

        // With horizontalBlock (-3, 3) a smoothed x of 4 becomes 3.
        position.x = Mathf.Clamp(cameraMotionX, horizontalBlock.x, horizontalBlock.y);
    }

    public void ApplyVerticalSmooth(ref Vector3 position)
    {
        var cameraPos = cachedTransform.position;
        var playerCtrl = PlayerController.Instance;
        cameraMotionY = Mathf.Lerp(cameraPos.y, playerCtrl.transform.position.y + offset.y, heightSpringiness.y * Time.deltaTime);
        position.y = cameraMotionY;
    }

    public void ApplyForwardSmooth(ref Vector3 position)
    {
        var cameraPos = cachedTransform.position;
        var playerCtrl = PlayerController.Instance;

        cameraMotionZ = Mathf.Lerp(cameraPos.z, playerCtrl.transform.position.z + offset.z, heightSpringiness.z * Time.deltaTime);
        position.z = cameraMotionZ;
    } 

    public void RotateTorwardsPlayer(float angle)
    {
    }

    public void FollowTarget(Transform trasform)
    {
        cachedTransform.position = trasform.position;
    }

    public void ResumeFollowImmediately()
    {
        var playerCtrl = PlayerController.Instance;
        var toPos = playerCtrl.transform.position + offset;
        cachedTransform.position = toPos;
    }


    #region singleton
    public static CameraController Instacne
    {
        get
        {
            if (!instance)
            {
                instance = FindObjectOfType<CameraController>();
            }

            return instance;
        }
    }
    static CameraController instance;
    void Awake()
    {
        instance = this;
    }
    #endregion

}
