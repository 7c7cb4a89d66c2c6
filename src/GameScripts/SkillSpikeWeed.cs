/*
 * Spike-weed skill object that damages any IDamageable on a collider whose tag is in targetTags,
 * then removes itself after lifeTime seconds. InitBullet restarts its effect, collider and
 * animator and creates the timer Update reads, so it must run first. Kill returns the object to
 * the owner's pool when an owner was given, otherwise destroys it.
 */
using UnityEngine;

public class SkillSpikeWeed : MonoBehaviour,IDynamicGroupElement
{
    public float lifeTime;

    [Tag]
    public string[] targetTags;
    public DamageArgs damageArgs;

    private IBulletContainer owner;
    private bool vituralTarget;

    private GameObject prefab;

    private Timer timer;

    void Update()
    {
        timer.Update();

        if(timer.IsEnd) {
            Kill();
        }
    }

    void OnTriggerEnter(Collider other)
    {
        if(!Tag.CheckTag(other, targetTags)) {
            return;
        }
        IDamageable target;
        // With a Rigidbody attached, the damage component is looked up on the body, so hits on its
        // child colliders reach it.
        if(other.attachedRigidbody) {
            target = other.attachedRigidbody.GetComponent<IDamageable>();
        } else {
            target = other.GetComponent<IDamageable>();
        }
        if(target != null) {
            target.Damage(damageArgs);
        }
    }

    public void InitBullet(GameObject bulletPrefab, IBulletContainer controller)
    {
        ParticleSystem fx = GetComponentInChildren<ParticleSystem>(true);
        ParticleSystemPlayHelper.PlayFx(fx, true);
        GetComponentInChildren<Collider>().enabled = true;
        Animator anim = GetComponentInChildren<Animator>();
        if(anim) {
            anim.enabled = true;
        }
        this.prefab = bulletPrefab;
        this.owner = controller;
        transform.forward = Vector3.forward;
        this.timer = new Timer(lifeTime, false);
    }

    // 死亡方法
    public void Kill()
    {
        if(owner != null) {
            owner.RecycleBullet(this.gameObject, this.prefab);
        } else {
            GameObject.Destroy(gameObject);
        }
    }
}
