/*
 * Flies a pooled effect along a curved path from originalPosition to targetPosition over duration
 * seconds each time the object is enabled, then returns it to the ParticlePool. The target comes
 * from the inspector or else from the nearest AutoMoveTargetPositionContainer up the hierarchy.
 * The effect is recycled when the timer ends or when the object is disabled, whichever comes
 * first.
 */
using UnityEngine;

public class AutoMoveTargetPosition : MonoBehaviour
{
    public Transform targetPosition;
    public Transform originalPosition;
    public GameObject fxPrefab;
    public float duration = 1f;

    private Timer timer;

    private bool isDone;

    private GameObject fxObj;

    private float randomY;

    private float randomX;

    void Awake()
    {
        // Created in Awake so OnEnable, which runs after Awake, can reset it.
        timer = new Timer(duration, false);
    }

    void OnEnable()
    {
        timer.Reset();
        isDone = false;

        fxObj = ParticlePool.Instance.CreateFx(fxPrefab, transform.position, Quaternion.identity);
        if (fxObj != null)
        {
            fxObj.transform.position = transform.position;
        }

    }

    // Use this for initialization
    void Start()
    {
        if (targetPosition == null)
        {
            targetPosition = FindContainer(transform).target;
        }

        // Offsets fixed once per component, shifting the arc's centre so instances curve
        // differently.
        randomY = Random.Range(-5f, 5f);
        randomX = Random.Range(0f, 1f);

    }

    // Update is called once per frame
    void Update()
    {
        if (isDone || fxObj == null)
        {
            return;
        }

        timer.Update();

        // Slerping the endpoints measured from a shifted midpoint bends the path into an arc;
        // endpoints (0,0,0) and (10,0,0) with randomX 0.5 and randomY 2 give centre (4.5,-2,0).
        Vector3 center = (originalPosition.position + targetPosition.position) * 0.5f;
        center -= new Vector3(randomX, randomY, 0);

        Vector3 v1 = originalPosition.position - center;
        Vector3 v2 = targetPosition.position - center;

        fxObj.transform.position = Vector3.Slerp(v1, v2, timer.NormalizedTime);
        fxObj.transform.position += center;

        if (timer.IsEnd && fxObj != null)
        {
            ParticlePool.Instance.RecycleFx(fxObj);
            isDone = true;
            fxObj = null;
        }
    }

    void OnDisable()
    {
        if (fxObj != null && ParticlePool.Instance != null)
        {
            // Recycles an effect still in flight so it does not stay out of the pool.
            ParticlePool.Instance.RecycleFx(fxObj);
        }
        isDone = true;
        fxObj = null;
    }

    /// <summary>
    /// Walks from current up through its parents and returns the first container found, or null if
    /// there is none.
    /// </summary>
    public AutoMoveTargetPositionContainer FindContainer(Transform current)
    {
        AutoMoveTargetPositionContainer container = null;
        for(; null != current; current = current.parent)
        {
            container = current.GetComponent<AutoMoveTargetPositionContainer>();
            if (null != container)
            {
                break;
            }
        }
        return container;
    }
}
