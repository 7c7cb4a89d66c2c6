/*
 * Turns an obstacle into its wreck. A hit on the child DamageZone, or a Damage call, spawns the
 * optional wreck prefab and then destroys this object.
 */
using System;
using UnityEngine;

public class LevelObstacle : MonoBehaviour
{
    public GameObject wreckPrefab;

    private void Awake()
    {
        DamageZone componentInChildren = base.GetComponentInChildren<DamageZone>();
        if (componentInChildren != null)
        {
            componentInChildren.DamageEvent += delegate(Collider x)
            {
                this.Smash();
            };
        }
    }

    private void Damage(DamageArgs args)
    {
        this.Smash();
    }

    private void Smash()
    {
        if (this.wreckPrefab != null)
        {
            // The prefab's own position and rotation are used as an offset from this obstacle, so
            // a prefab saved at a nonzero pose ends up shifted.
            Vector3 position = base.transform.position + this.wreckPrefab.transform.position;
            Quaternion rotation = this.wreckPrefab.transform.rotation * base.transform.rotation;
            UnityEngine.Object.Instantiate<GameObject>(this.wreckPrefab, position, rotation);
        }
        UnityEngine.Object.Destroy(base.gameObject);
    }
}
