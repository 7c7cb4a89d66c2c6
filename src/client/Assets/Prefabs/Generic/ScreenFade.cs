/*
 * Destroys its own object once fadeDuration seconds of scaled time have passed since Start.
 */
using UnityEngine;

public class ScreenFade : MonoBehaviour
{

    public Animator animator;
    public float fadeDuration = 3f;
    float timer = 0;

    void Start()
    {
        timer = 0;
    }

    void Update()
    {
        timer += Time.deltaTime;

        if (timer > fadeDuration)
        {
            Destroy(this.gameObject);
        }
    }
}
