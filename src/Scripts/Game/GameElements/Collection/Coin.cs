/*
 * Drives one coin. Awake caches the child Animator and calls Init, which hides the glow and starts
 * the Rotation animation at loopOffset. Update shows the glow only while the coin is within
 * fxVisibleDistance of the camera. A Player-tagged collider plays the collect effect, destroys the
 * coin and adds its value to GameData.GoldNumber.
 */
using UnityEngine;

public class Coin : MonoBehaviour {

    public GameObject glowFx;
    public GameObject collectFxPrefab;
    public float fxVisibleDistance = 10;
    public int value = 1;
    private Animator animator;
    public bool enableDebug;
    internal float loopOffset;

    private void Awake()
    {
        animator = GetComponentInChildren<Animator>();
        Init();
    }

    private void Update()
    {
        if (glowFx == null)
        {
            return;
        }

        // The viewport point's z is the distance in world units along the camera's view direction,
        // so this compares depth, not screen position.
        if (Camera.main.WorldToViewportPoint(transform.position).z > fxVisibleDistance)
        {
            glowFx.SetActive(false);
        }
        else
        {
            glowFx.SetActive(true);
        }
    }

    // Detect collisions
    void OnTriggerEnter(Collider other)   
    {
        if (enableDebug)
        {
            Debug.Log("Coin collide with " + other.name, other.gameObject);
        }

        if (other.CompareTag("Player"))
        {
            if (collectFxPrefab != null)
            {
                ParticlePool.Instance.CreateFx(collectFxPrefab, transform.position, transform.rotation);
            }

            // Destroy takes effect only at the end of the frame, so the gold update below still
            // runs on this object.
            Destroy(gameObject);
            if (GameData.Instance)
            {
                GameData.Instance.GoldNumber += GameData.CalculateFloatGold(value);
            }
        }
    }

    public void Init()
    {
        if (glowFx)
        {
            glowFx.SetActive(false); // glow fx are disabled by default and only enabled when the coin is near the camera
        }
        
        if (animator)
        {
            animator.Play("Rotation", 0, loopOffset); // offset the start time of rotate animation for avoid sync 
            // Evaluates the animator at once, so the offset pose shows this frame instead of after
            // the next animation update.
            animator.Update(0);
        }
    }

    void Kill()
    {
        // Returns the coin to CoinSpawner's pool instead of destroying it; if CoinSpawner.Instance
        // finds no spawner it returns null and this call throws.
        CoinSpawner.Instance.RecycleCoin(gameObject);
    }
}
