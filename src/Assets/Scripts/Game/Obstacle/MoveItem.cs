/*
 * Makes an object bob up and down around its starting height once the player enters the sensor,
 * while it moves at the x and z of moveSpeed. Vertical speed swings between +moveSpeed.y and
 * -moveSpeed.y, and gravityAcceleration pulls it toward the opposite sign.
 */
using UnityEngine;

[ExecuteInEditMode]
public class MoveItem : MonoBehaviour
{
    public SensorController sensor;

    public Vector3 moveSpeed;
    [Header("Positive value")]
    public float gravityAcceleration; // 取正值表示绝对值

    public bool enableDebug;
    public int iterateNumber;


    private bool startMove;

    private Vector3 currentSpeed;
    private Transform cacheTransform;
    private float acceleration;
    private float centerLine;

    private void Awake()
    {
        if (sensor)
        {
            sensor.TriggerEnter += StartMove;
        }
        startMove = false;
        cacheTransform = transform;
        // The starting world height is the center line that the bobbing swings around.
        centerLine = cacheTransform.position.y;
    }

  

    private void Update()
    {
        Move();
    }

    private void StartMove(Collider obj)
    {
        if (!obj.CompareTag("Player"))
        {
            return;
        }
        currentSpeed = moveSpeed;
        startMove = true;
    }

    private void Move()
    {
        if (!startMove)
        {
            return;
        }
       

        // The sign of the acceleration is chosen only at the speed limits. Between them, the
        // previous acceleration is kept.
        if (currentSpeed.y < -moveSpeed.y)
        {
            acceleration = gravityAcceleration;
        }
        else if (currentSpeed.y >= moveSpeed.y)
        {
            acceleration = -gravityAcceleration;
        }
		Vector3 offset = currentSpeed * Time.deltaTime;
        currentSpeed.y += acceleration * Time.deltaTime;
		Vector3 newPosition = cacheTransform.position + offset;

        // Crossing the center line resets the vertical speed to its full size in the new
        // direction, so every swing starts at the same speed.
        if (cacheTransform.position.y > centerLine && newPosition.y < centerLine)
        {
            currentSpeed.y = -moveSpeed.y;
        }
        else if (cacheTransform.position.y < centerLine && newPosition.y > centerLine)
        {
            currentSpeed.y = moveSpeed.y;
        }
        
        cacheTransform.position = newPosition;
    }
}
