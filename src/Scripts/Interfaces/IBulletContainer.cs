/*
 * Receives a bullet instance to recycle, together with its prefab.
 */
using UnityEngine;

public interface IBulletContainer
{
    void RecycleBullet(GameObject instance, GameObject prefab);
}
