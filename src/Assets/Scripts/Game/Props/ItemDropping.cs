/*
 * Moves a dropped item by hand rather than by physics. Init gives it a random launch velocity and
 * spin, Update integrates that velocity with gravity every frame, and ground triggers step it from
 * Explode through Bounce to Roll. Init must be called each time a pooled item is reused, because
 * it resets the state and bounce count.
 */
using UnityEngine;

public class ItemDropping : MonoBehaviour
{
    public enum MoveState
    {
        Explode,
        Down,
        Bounce,
        Roll
    }
    public float startAngle;
    /// <summary>
    /// Upward speeds applied on successive ground hits; the array length is the number of bounces
    /// before the item rolls.
    /// </summary>
    public float[] upSpeed;
    public float duration = 10;

    public Transform rotatePivot;
    public Vector2 forwardAngle = new Vector2(-30, 30);
    public Vector2 horizontalAngle = new Vector2(-15, 15);

    public float linearForce = 2;
    public float linearForceRandom = 0.5f;

    public float gravity = -10;
    public float horizontalAcceleration = -10;

    private Rigidbody rigidbody;
    private MoveState state;

    /// <summary>
    /// Limits for world x, enforced every frame in Update.
    /// </summary>
    public Vector2 range = new Vector2(-2.5f, 2.5f);

    /// <summary>
    /// Forward speed along z from the first ground contact onward; the default negative value
    /// carries items toward -Z.
    /// </summary>
    public float moveSpeed = -5;

    private Vector3 currentVelocity;
    private int currentBounceCount;
    public Vector2 animationSpeed = new Vector2(3, 10);

    private float rotateSpeed;
    public MoveState State
    {
        get
        {
            return state;
        }
        set
        {
            if (state == value)
            {
                return;
            }
            state = value;
        }
    }

    public void Init()
    {
        rotateSpeed = Random.Range(animationSpeed.x, animationSpeed.y);
        currentBounceCount = 0;
        State = MoveState.Explode;
        rigidbody = GetComponent<Rigidbody>();

        SetRigidbodyKinematic(false);
        // Despite the name, this is launch speed: linearForce plus or minus linearForceRandom.
        float angle = linearForce + Random.Range(-linearForceRandom, linearForceRandom);
        float forwardAngle = Random.Range(this.forwardAngle.x, this.forwardAngle.y);
        float horizontalAngle = Random.Range(this.horizontalAngle.x, this.horizontalAngle.y);
        // Tilts straight up by the two random angles. A 30 degree forward angle with no horizontal
        // tilt and speed 2 gives (-1, 1.73, 0).
        Quaternion rotateOnForward = Quaternion.Euler(horizontalAngle, 0, forwardAngle);
        Vector3 forwardVelocity = rotateOnForward * Vector3.up;
        Vector3 target = forwardVelocity * angle;

        currentVelocity = target;
    }

    private void OnTriggerEnter(Collider other)
    {
        if (!other.CompareTag("Ground"))
        {
            return;
        }
        // The first ground hit cancels sideways drift and starts the forward roll speed. Execution
        // then falls into the Bounce block, so the same hit also takes upSpeed[0].
        if (State == MoveState.Explode || State == MoveState.Down)
        {
            State = MoveState.Bounce;
            currentVelocity.x = 0;
            currentVelocity.z = moveSpeed;
        }
        if (State == MoveState.Bounce)
        {
            // Once every entry has been used the item switches to Roll, and with an empty upSpeed
            // it rolls on first contact.
            if (currentBounceCount < upSpeed.Length)
            {
                currentVelocity.y = upSpeed[currentBounceCount];
                currentBounceCount++;
            }
            else
            {
                currentBounceCount = 0;
                State = MoveState.Roll;
                currentVelocity.y = 0;
            }
        }
    }

    void Update()
    {
        Vector3 target = transform.position;

        Vector3 shiftedPosition = currentVelocity * Time.deltaTime;

        target = target + shiftedPosition;

        // Hitting either x limit also kills sideways speed, so the item does not stick pressing
        // against the edge.
        if (target.x > range.y)
        {
            target.x = range.y;
            currentVelocity.x = 0;
        }
        else if (target.x < range.x)
        {
            target.x = range.x;
            currentVelocity.x = 0;
        }

        // In Roll, currentVelocity.y keeps growing more negative from gravity, and this clamp is
        // what holds the item at y = 0.
        target.y = Mathf.Clamp(target.y, 0f, float.MaxValue);

        // Gravity is added after the move, so each frame moves with the velocity left by the
        // previous frame.
        currentVelocity += new Vector3(0, gravity, 0) * Time.deltaTime;

        transform.position = target;

        // Spins the visual pivot about Y at rotateSpeed degrees per second.
        rotatePivot.localRotation *= Quaternion.Euler(0, rotateSpeed * Time.deltaTime, 0);
    }

    public void SetRigidbodyKinematic(bool flag)
    {
    }
}
