/*
 * Every interval seconds of scaled time, instantiates the prefab at this object's position and
 * reparents it under parentNode, keeping its world position.
 */
using UnityEngine;

public class TimeSpawner : MonoBehaviour
{
    public GameObject prefab;
    public Transform parentNode;
    public float interval = 1f;
    public float startTime;

    float timer;

    void Start()
    {
        this.timer = this.startTime;
    }

    void Update()
    {
        this.timer += Time.deltaTime;
        if (this.timer >= interval)
        {
            // The modulo keeps the overshoot; with interval 1, a timer of 1.3 leaves 0.3.
            this.timer %= interval;
            this.SpawnObject();
        }
    }

    void SpawnObject()
    {
        var go = (GameObject)Instantiate(prefab, transform.position, Quaternion.identity);
        go.transform.SetParent(this.parentNode, true);
    }
}
