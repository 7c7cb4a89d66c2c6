using UnityEngine;

/// <summary>
/// Once the object comes within moveDistance of the main camera, pulls it toward PlayerController's
/// transform over about duration seconds, then stops for good until re-enabled.
/// </summary>
public class AutoMove : MonoBehaviour
{
    public float moveDistance = 5;

    public float duration = 3;


    Transform target;

    Transform self;

    float timer;

    Vector3 viewPosition;

    bool startMove;

    void OnEnable()
    {
        if (PlayerController.Instance)
        {
            this.target = PlayerController.Instance.transform;
        }
        this.self = gameObject.transform;
        timer = 0;
        this.startMove = true;
    }

    void Update()
    {
        if (!this.startMove)
        {
            return;
        }
        this.viewPosition = Camera.main.WorldToViewportPoint(this.self.position);
        // Viewport z is the distance in world units in front of the camera, so the move starts
        // only within moveDistance of it.
        if (viewPosition.z < this.moveDistance)
        {
            timer += Time.deltaTime;
            if (timer > this.duration)
            {
                this.startMove = false;
            }
            Debug.Log(this.self.gameObject.GetHashCode() + " == " + this.self.position);
            // The lerp factor grows with timer, so each step closes more of the remaining gap. At
            // timer 1.5 with duration 3, half the gap is closed that frame, and by duration the
            // object reaches the target.
            this.self.position = Vector3.Lerp(this.self.position, target.position, timer / this.duration);
        }
    }
}
