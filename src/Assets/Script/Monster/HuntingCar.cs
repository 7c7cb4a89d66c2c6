/*
 * Drives a pursuing vehicle along a Curvy spline lane once a Hunting message arrives through
 * HandleMessage, and keeps it hidden and without collision until then. On each frame of a hunt,
 * the lane locomotion advances and the CharacterController moves by the difference to the new lane
 * position. Speed follows the player's baked move speed unless a fast-move burst started by
 * EnableFastMove is shaping it with a curve. A hit by the attack box on a Player-tagged object
 * starts a short unscaled countdown that ends the hunt: models, colliders and triggers are
 * switched off and the direction guider stops searching.
 */
using FluffyUnderware.Curvy;
using UnityEngine;

public class HuntingCar : MonoBehaviour, ICollideMessageReceiver
{
    public LaneLocomotion locomotion;
    public GameObject[] models;
    public CurvySpline spline;
    public AttackBox attackBox;
    public Animator[] animators;
    public float normalSpeed;
    public float fastSpeed;
    public float maxDistance = 25;
    public SensorController sensor;
    public GameObject powerUpItemSpawner;
    public GameObject[] triggers;                                 // 设置为无效，减少碰撞记算
    public AnimationCurve speedCurve;
    public float duration;
    public float speedScale;


    private bool enableFastSpeed;
    private Timer fastMoveTimer;

    private bool enableHunting;
    private float delayTimer;
    private bool damagedTarget;
    public float delayDisableCars = 2f;

    private CharacterController characterController;

    private void Start()
    {
        foreach (var item in models)
        {
            item.SetActive(false);
        }

        enableHunting = false;
        locomotion.ignoreDirection = true;
        characterController = GetComponent<CharacterController>();
        // The controller stays off until StartHunting, so the hidden car neither blocks nor
        // collides while waiting.
        characterController.enabled = false;
        attackBox.DamageEvent += DamageEvent;
        attackBox.SetEnable(false);
        // Places the locomotion on the spline at the car's spawn position before any hunt begins.
        locomotion.Init(spline, transform.position);
        sensor.TriggerEnter += OnPlayerEnterCloseRange;
        sensor.TriggerExit += OnPlayerExitCloseRange;

        // One timer of length duration, reused by every fast-move burst through Reset in
        // EnableFastMove.
        fastMoveTimer = new Timer( duration,false );
    }

    private void OnDestroy()
    {
        // Detaches the sensor handlers that Start added.
        sensor.TriggerEnter -= OnPlayerEnterCloseRange;
        sensor.TriggerExit -= OnPlayerExitCloseRange;
    }

    private void Update()
    {
        if (!enableHunting)
            return;

        UpdateTransform();

        if (enableFastSpeed)
        {
            UpdateFastMoveTimer();
        }
        else
        {
            // Outside a burst, the car copies the player's baked move speed every frame.
            locomotion.Speed = PlayerController.Instance.MoveSpeedBake;
        }

        UpdateDelayTimer();
    }

    private void UpdateFastMoveTimer()
    {
        if (!enableFastSpeed)
            return;

        fastMoveTimer.Update();
        // Speed is normalSpeed plus a curve-shaped boost; for example, a curve value of 0.5,
        // speedScale 4 and normalSpeed 6 give 0.5*4+6 = 8.
        float val = speedCurve.Evaluate(fastMoveTimer.NormalizedTime) * speedScale + normalSpeed;
        locomotion.Speed = val;

        // The last burst speed stays in place for this frame; from the next Update the player's
        // speed applies again.
        if (fastMoveTimer.IsEnd)
        {
            enableFastSpeed = false;
        }
    }

    private void UpdateTransform()
    {
        Vector3 position = transform.position;

        locomotion.UpdateLocomotion();
        // Position is sampled before the locomotion advances, so the controller moves by the step
        // and collision applies instead of a direct teleport.
        var delta = locomotion.WorldPosition - position;
        characterController.Move(delta);
        transform.rotation = locomotion.LocalRotation;
    }


    private void UpdateDelayTimer()
    {
        if (damagedTarget)
        {
            // Unscaled time keeps the countdown running even when Time.timeScale is slowed or zero
            // after the hit.
            delayTimer += Time.unscaledDeltaTime;

            // With the default of 2, the hunt ends on the first frame more than two real seconds
            // after the last Player hit.
            if (delayTimer > delayDisableCars)
            {
                delayTimer = 0f;
                damagedTarget = false;
                EndHunting();
            }
        }
    }

    private void DamageEvent(GameObject other)
    {
        // Only Player-tagged hits count, and a repeated hit restarts the countdown from zero.
        if (!other.CompareTag("Player"))
            return;

        delayTimer = 0f;
        damagedTarget = true;
    }

    private void StartHunting()
    {
        foreach (var item in models)
        {
            item.SetActive(true);
        }

        enableHunting = true;
        characterController.enabled = true;

        foreach (var animator in animators)
        {
            // A random normalized start time keeps the animators out of step with each other in
            // the HuntingCar state.
            animator.Play("HuntingCar", 0, Random.Range(0f, 1f));
        }

        attackBox.SetEnable(true);

        // The Unity null check lets a scene without a guider still start the hunt.
        if (DirectionGuider.Instance)
        {
            DirectionGuider.Instance.StartSearch();
        }
    }

    private void OnPlayerEnterCloseRange(Collider other)
    {
        if (!enableHunting)
            return;
    }

    private void OnPlayerExitCloseRange(Collider other)
    {
    }

    private void EndHunting()
    {
        if (powerUpItemSpawner)
        {
            powerUpItemSpawner.SetActive(false);
        }

        foreach (var item in models)
        {
            item.SetActive(false);
        }

        enableHunting = false;

        attackBox.SetEnable(false);

        // Collected after the models are hidden and with includeInactive false, so only colliders
        // on objects that are still active, such as the car's own controller, are switched off.
        Collider[] colliders = GetComponentsInChildren<Collider>(false);

        foreach (var item in colliders)
        {
            item.enabled = false;
        }

        foreach (var item in triggers)
        {
            item.SetActive(false);
        }

        if (DirectionGuider.Instance)
        {
            DirectionGuider.Instance.EndSearch();
        }
    }

    public void EnableFastMove()
    {
        enableFastSpeed = true;
        // Resetting means a call during a running burst starts the speed curve again from its
        // beginning.
        fastMoveTimer.Reset();
    }

    public void HandleMessage(Message message, GameObject sender)
    {
        // Any message other than Hunting or ExitHunting, None included, is ignored.
        switch (message)
        {
            case Message.None:
                break;
            case Message.Hunting:
                StartHunting();
                break;
            case Message.ExitHunting:
                EndHunting();
                break;
            default:
                break;
        }
    }
}
