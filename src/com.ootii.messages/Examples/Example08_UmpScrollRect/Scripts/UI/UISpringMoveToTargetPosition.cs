/*
 * Moves an object in two eased phases each time it is enabled. For springTime seconds it is pulled
 * toward its enable position plus spring, then it is pulled toward the world-space targetPosition
 * while shrinking toward 0.4 scale. Each Lerp starts from the current value, so the motion slows
 * as it closes in. needHiddenObj is hidden at the start, and at the end the object is deactivated
 * when isDisappear is set.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class UISpringMoveToTargetPosition : UIBehaviour
{
    public Transform self;
    public GameObject needHiddenObj;
    public Vector3 targetPosition;
    public float duration = 0f;
    public Vector3 spring;
    public float springTime = 0f;
    public bool debug = false;
    public bool isDisappear = true;

    private float springTimer = 0.0f;
    private Vector3 springPosition = new Vector3();
    private float timer = 0.0f;
    private bool canMove = false;
    private float durationFlag = 0.0f;
    protected override void OnEnable()
    {
        timer = 0.0f;
        canMove = true;

        springTimer = 0.0f;
        if (self == null)
        {
            self = transform;
        }
        springPosition = new Vector3(self.position.x + spring.x, self.position.y + spring.y, self.position.z + spring.z);

        if (needHiddenObj != null)
        {
            needHiddenObj.SetActive(false);
        }
        // The move stops 0.2 seconds before duration: with duration 1, it stops once timer passes
        // 0.8. With the default duration of 0 the limit is -0.2, so the first frame of the move
        // phase ends it.
        durationFlag = duration - 0.2f;
    }

    void Update()
    {
        if (debug)
        {
            Debug.Log("position: " + self.position);
        }
        if (!canMove || self == null)
        {
            return;
        }

        if (springTimer > springTime)
        {
            timer += Time.deltaTime;
            self.position = Vector3.Lerp(self.position, targetPosition, timer / duration);
            self.localScale = Vector3.Lerp(self.localScale, new Vector3(0.4f, 0.4f, 0.4f), timer / duration);
            if (timer > durationFlag)
            {
                canMove = false;
                self.gameObject.SetActive(!isDisappear);
            }
        }
        else
        {
            springTimer += Time.deltaTime;
            self.position = Vector3.Lerp(self.position, springPosition, springTimer / springTime);
        }
    }
}
