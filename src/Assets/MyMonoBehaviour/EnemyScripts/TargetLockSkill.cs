/*
 * Runs a passive attack that fires pooled bullets at targets found by the player's attack
 * controller, without any input. OnUpdate drives it, and it does nothing while the player's mecha
 * object is active. Once SkillCoolDown is set, OnAutoTakeSkill refills currentIndicator, resets
 * the cooldown and calls TakeSkill. OnTakeCharacterSkill then picks a firing path from
 * attackPattern: Shoot fires every bullet in the same frame, and ShootDelay fires them one per
 * delayTime. Bullets come from GetBullet, which reuses instances queued by RecycleBullet under
 * freeNode. When a slot in a multi-target volley has no real target, its bullet aims at a fixed
 * lane point picked by its index.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using Gravity.IxvoVia;

public class TargetLockSkill : BaseCharacterSkill, IBulletContainer, IPassiveSkill
{
    /// <summary>
    /// The three single-target patterns are dispatched to Shoot. The three Multiple* patterns are
    /// dispatched to the staggered ShootDelay coroutine.
    /// </summary>
    public enum AttackPattern
    {
        DownSingleTarget,
        MultipleTarget,
        Locked,
        ForwardSingleTarget,
        MultipleTargetTop,
        MultipleTargetLocked,
    }

    /// <summary>
    /// Shoot and ShootDelay cast the bullet index to this enum for SetRotation. Index 0 is Left, 1
    /// is Center and 2 is Right, matching the x offsets -2.5, 0 and 2.5 used for virtual targets.
    /// </summary>
    public enum Road
    {
        Left,
        Center,
        Right,
    }

    /// <summary>
    /// Shoot also compares this against "EarthPassiveSkill" to send Locked bullets down the delayed
    /// MoveCurve path.
    /// </summary>
    public string skillName;

    public override string SkillName
    {
        get { return skillName; }
    }

    public AttackPattern attackPattern;

    public GameObject bulletPrefab;

    /// <summary>
    /// Recycled bullets wait here, inactive and at local zero, until GetBullet hands them out
    /// again.
    /// </summary>
    public Transform freeNode;

    /// <summary>
    /// Most paths add this to the spawn y. MultipleTargetTop instead uses it as the absolute spawn
    /// y.
    /// </summary>
    public float bulletShootHeight;

    /// <summary>
    /// Only the z component is read. It is added to this object's z to place virtual lane targets.
    /// </summary>
    public Vector3 virtualTargetOffset;

    /// <summary>
    /// In the gold-bullet branches this is indexed by bullet index, so it needs at least as many
    /// entries as indicators.
    /// </summary>
    public Transform[] shootPoints;

    public float initVelocity = 10f;

    public float delayTime;

    public int bulletCount;

    /// <summary>
    /// First-in, first-out pool: the bullet recycled earliest is the first one reused.
    /// </summary>
    private Queue <GameObject> freeBulletContainer;

    /// <summary>
    /// Holds the result of the last target query. Entries can be null or can point at targets that
    /// are no longer valid.
    /// </summary>
    private List<AttackController.BulletIndicator> currentIndicator;

    void Awake()
    {
        // The base setup runs first, then the pool and target list are created.
        OnAwake();
        freeBulletContainer = new Queue<GameObject>();
        currentIndicator = new List<AttackController.BulletIndicator>();
    }

    /// <summary>
    /// Returns a pooled instance if one is queued, otherwise a fresh copy of bulletPrefab. Callers
    /// activate it and detach it from freeNode themselves.
    /// </summary>
    GameObject GetBullet()
    {
        if ( freeBulletContainer.Count > 0 )
        {
            GameObject instance = freeBulletContainer.Dequeue();

            return instance;
        }

        GameObject prefab = GameObject.Instantiate ( bulletPrefab ) as GameObject;

        return prefab;
    }

    /// <summary>
    /// Clearing SkillCoolDown stops OnUpdate from auto-firing again until the cooldown sets it once
    /// more.
    /// </summary>
    void ResetSkill()
    {
        CurrentTimer = 0f;
        SkillCoolDown = false;
        SkillStateProperty = SkillState.CoolingState;
    }

    protected override void OnSkillPrepare()
    {
        base.OnSkillPrepare();
    }

    /// <summary>
    /// PlayerController.PrepareSkill is called before the target check, so it runs even when
    /// nothing gets fired.
    /// </summary>
    protected override void OnTakeCharacterSkill()
    {
        PlayerController.Instance.PrepareSkill();

        // Example: with three indicators, one null and one whose target reports IsValidTarget
        // false, the count is 1. Firing goes ahead, and the firing loops still walk every entry.
        int bulletCount = 0;

        foreach ( AttackController.BulletIndicator item in currentIndicator )
        {
            if ( item == null || 
                 item.slicableTarget == null ||
                 item.slicableTarget.IsValidTarget == false )
            {
                continue;
            }

            bulletCount ++;
        }

        if(bulletCount == 0)
        {
            return;
        }
        switch ( attackPattern )
        {
            case AttackPattern.DownSingleTarget:
            case AttackPattern.Locked:
            case AttackPattern.ForwardSingleTarget:
                Shoot();
                break;
            case AttackPattern.MultipleTarget:
            case AttackPattern.MultipleTargetTop:
            case AttackPattern.MultipleTargetLocked:
            // Stops an unfinished staggered volley, or a pending DelayInit, so two volleys never
            // interleave on the shared list.
            StopAllCoroutines();
                StartCoroutine ( ShootDelay() );
                break;
        }

        if ( GameAudioManager.GetInstance() )
        {
            GameAudioManager.GetInstance().PlaySingleAudio(AudioName.PassivenSkill);
        }

    }

    protected override void OnCharacterSkillEnd()
    {
    }

    // 发射单体子弹  
    void Shoot()
    {
        // Fires one bullet per indicator in this frame. The loop index also selects the shoot
        // point.
        for ( int i = 0; i < currentIndicator.Count; i++ ) 
        {
            var item = currentIndicator[i];

            GameObject instance = GetBullet();

            instance.SetActive ( true );

            instance.transform.SetParent ( null );

            // Both of these patterns use the plain Bullet component. They differ only in where the
            // bullet spawns and which way it moves.
            if ( attackPattern == AttackPattern.DownSingleTarget ||
                 attackPattern == AttackPattern.ForwardSingleTarget )
            {
                Bullet bullet = instance.GetComponent<Bullet>();

                if ( attackPattern == AttackPattern.DownSingleTarget )
                {
                    // Spawns directly above the target's current position and fires straight down.
                    Vector3 spawnPosition = item.slicableTarget.CurrentPosition;

                    spawnPosition.y += bulletShootHeight;

                    instance.transform.position = spawnPosition;

                    bullet.InitBullet ( bulletPrefab, initVelocity, this, item , Vector3.down , true );
                }
                else if ( attackPattern == AttackPattern.ForwardSingleTarget )
                {
                    // Spawns above this skill's own position and fires along world forward.
                    Vector3 spawnPosition = transform.position;

                    spawnPosition.y += bulletShootHeight;

                    instance.transform.position = spawnPosition;

                    bullet.InitBullet ( bulletPrefab, initVelocity, this, item , Vector3.forward , false );
                }
                // Single-target damage is the player's raw attack point, with no skill scaling.
                bullet.damageArgs.damagePoint = PlayerController.Instance.attributeConfig.AttackPoint;
            }
            else if ( attackPattern == AttackPattern.Locked )
            {
                //土地金龙追踪
                if (this.skillName == "EarthPassiveSkill")
                {
                    // The bullet is already active here, but it is positioned and initialized 0.5
                    // s later in DelayInit. The continue skips the immediate setup below.
                    StartCoroutine(DelayInit(instance, item));
                    continue;
                }
                Bullet bullet = instance.GetComponent<Bullet>();

                // Spawns above the target object and passes no indicator to InitBullet. The bullet
                // is flagged touchGround.
                Vector3 spawnPosition = item.obj.transform.position;

                spawnPosition.y += bulletShootHeight;

                instance.transform.position = spawnPosition;
                bullet.InitBullet ( bulletPrefab, initVelocity, this, null , Vector3.forward, false );
                bullet.touchGround = true;
                bullet.damageArgs.damagePoint = PlayerController.Instance.attributeConfig.AttackPoint;
            }
            else
            {
                GoldPassiveSkillBullet bullet = instance.GetComponent <GoldPassiveSkillBullet>();

                Vector3 spawnPosition = shootPoints [ i ].position;

                spawnPosition.y += bulletShootHeight;

                instance.transform.position = spawnPosition;

                bullet.InitBullet ( bulletPrefab, initVelocity, this, item, shootPoints [ i ].forward , true );
                    
                    // 虚拟目标点
              if ( item == null  ||
                   item.slicableTarget == null ||
                   item.obj == null )
              {
                   if ( i == 0 )
                   {
                       Vector3 virtualTarget = new Vector3 ( -2.5f, 0, virtualTargetOffset.z + transform.position.z );

                       bullet.SetVirtualTarget ( virtualTarget );
                   }
                   else if ( i == 1 )
                   {
                       Vector3 virtualTarget = new Vector3 ( 0, 0,virtualTargetOffset.z + transform.position.z );

                       bullet.SetVirtualTarget ( virtualTarget );
                   }
                   else if ( i == 2 )
                   {
                       Vector3 virtualTarget = new Vector3 ( 2.5f, 0,virtualTargetOffset.z + transform.position.z );

                       bullet.SetVirtualTarget ( virtualTarget );
                   }
               }  
               bullet.SetRotation ( (Road)i );

                float attackScale = GameData.Instance.dataSource.GetFloatParameter(Gravity.IxvoVia.ModifyDataType.SkillAttackScale);
                bullet.damageArgs.damagePoint = PlayerController.Instance.attributeConfig.AttackPoint * (1 + attackScale);
            }
        }
    }

    /// <summary>
    /// Waits 0.5 s of scaled time, then spawns the bullet above this skill. The MoveCurve target is
    /// assigned before Move is called, so the curve starts out toward the indicator's object.
    /// </summary>
    IEnumerator DelayInit(GameObject bullet, AttackController.BulletIndicator item)
    {
        yield return new WaitForSeconds(0.5f);

        Bullet bulletInstance = bullet.GetComponent<Bullet>();

        Vector3 spawnPosition = transform.position;

        bullet.GetComponent<MoveCurve>().target = item.obj;

        spawnPosition.y += bulletShootHeight;

        bullet.transform.position = spawnPosition;
        bulletInstance.InitBullet(bulletPrefab, initVelocity, this, item, Vector3.forward, false);
        bullet.GetComponent<MoveCurve>().Move();
        bulletInstance.touchGround = true;
        bulletInstance.damageArgs.damagePoint = PlayerController.Instance.attributeConfig.AttackPoint;
    }
    /// <summary>
    /// Fires one bullet, then yields delayTime, and repeats. With three indicators and a delay of
    /// 0.2, bullets leave at 0, 0.2 and 0.4 s, and the coroutine ends at 0.6 s.
    /// </summary>
    IEnumerator ShootDelay()
    {
        for ( int i = 0; i < currentIndicator.Count; i++ )
        {
            var item = currentIndicator[i];

            GameObject instance = GetBullet();

            instance.SetActive ( true );

            instance.transform.SetParent ( null );

           // Locked bullets are placed directly on the target object, or on a lane point when
           // there is no target, and are flagged touchGround.
           if ( attackPattern == AttackPattern.MultipleTargetLocked )
            {
                Bullet bullet = instance.GetComponent<Bullet>();

                if ( item == null  ||
                     item.slicableTarget == null ||
                     item.obj == null )
                {
                    Vector3 virtualTarget = Vector3.zero;

                    if ( i == 0 )
                    {
                        // Example: with this object at z 10 and virtualTargetOffset.z 15, index 0
                        // lands at (-2.5, 0, 25).
                        virtualTarget = new Vector3 ( -2.5f, 0, virtualTargetOffset.z + transform.position.z );
                    }
                    else if ( i == 1 )
                    {
                        virtualTarget  = new Vector3 ( 0, 0,virtualTargetOffset.z + transform.position.z );
                    }
                    else if ( i == 2 )
                    {
                        virtualTarget = new Vector3 ( 2.5f, 0,virtualTargetOffset.z + transform.position.z );
                    }

                    instance.transform.position = virtualTarget;

                    bullet.InitBullet ( bulletPrefab, initVelocity, this, null, Vector3.forward , false );
                    // Both the spawn point and the virtual target are set to the same lane point.
                    bullet.SetVirtualTarget ( virtualTarget );
                }
                else
                {
                    Vector3 spawnPos = item.obj.transform.position;

                    instance.transform.position = spawnPos;

                    bullet.InitBullet ( bulletPrefab, initVelocity, this, null, Vector3.forward , false );
                }

                bullet.touchGround = true;
                bullet.damageArgs.damagePoint = PlayerController.Instance.attributeConfig.AttackPoint;
            }
            else
            {
                // Non-locked multi patterns use GoldPassiveSkillBullet, spawned from the shoot
                // point that matches the index.
                GoldPassiveSkillBullet bullet = instance.GetComponent<GoldPassiveSkillBullet>();

                Vector3 spawnPosition = shootPoints [ i ].position;

                if (attackPattern == AttackPattern.MultipleTargetTop)
                {
                    // Top spawns directly over the target, or over a lane, at the fixed height
                    // instead of at the shoot point.
                    spawnPosition = GetMultipleTopTargetPosition(i, item, bulletShootHeight);
                }
                else
                {
                    spawnPosition.y += bulletShootHeight;
                }

                instance.transform.position = spawnPosition;

                // The direction is always the shoot point's forward, even when the spawn position
                // came from GetMultipleTopTargetPosition.
                bullet.InitBullet ( bulletPrefab, initVelocity, this, item, shootPoints [ i ].forward, true );
     
                // 虚拟目标点
                if ( item == null  ||
                     item.slicableTarget == null ||
                     item.obj == null )
                {
                    if ( i == 0 )
                    {
                        Vector3 virtualTarget = new Vector3 ( -2.5f, 0, virtualTargetOffset.z + transform.position.z );

                        bullet.SetVirtualTarget ( virtualTarget );
                    }
                    else if ( i == 1 )
                    {
                        Vector3 virtualTarget = new Vector3 ( 0, 0,virtualTargetOffset.z + transform.position.z );

                        bullet.SetVirtualTarget ( virtualTarget );
                    }
                    else if ( i == 2 )
                    {
                        Vector3 virtualTarget = new Vector3 ( 2.5f, 0,virtualTargetOffset.z + transform.position.z );

                        bullet.SetVirtualTarget ( virtualTarget );
                    }
                }

                bullet.SetRotation ( (Road)i );

                // Example: AttackPoint 100 with SkillAttackScale 0.5 gives 150 damage per bullet.
                float attackScale = GameData.Instance.dataSource.GetFloatParameter(Gravity.IxvoVia.ModifyDataType.SkillAttackScale);
                bullet.damageArgs.damagePoint = PlayerController.Instance.attributeConfig.AttackPoint * (1 + attackScale);
            }

            // 延迟一定缝试发射子弹  
            yield return new WaitForRealSeconds ( delayTime );
        }
    }

    /// <summary>
    /// Replaces y with height rather than adding to it. A target at (1, 0.3, 40) with height 5
    /// gives (1, 5, 40). Missing targets for indexes 0 to 2 get lane points instead.
    /// </summary>
    private Vector3 GetMultipleTopTargetPosition(int index, AttackController.BulletIndicator indicator, float height)
    {
        if (indicator == null ||
            indicator.slicableTarget == null ||
            indicator.obj == null)
        {
            if (index == 0)
            {
                return new Vector3(-2.5f, height, virtualTargetOffset.z + transform.position.z);
            }
            else if (index == 1)
            {
                return new Vector3(0, height, virtualTargetOffset.z + transform.position.z);
            }
            else if (index == 2)
            {
                return new Vector3(2.5f, height, virtualTargetOffset.z + transform.position.z);
            }
        }

        var pos = indicator.slicableTarget.CurrentPosition;
        pos.y = height;
        return pos;
    }

    public override void OnUpdate()
    {
        // While the mecha is active, even the base update is skipped, so the skill neither cools
        // down nor fires.
        if (PlayerController.Instance.customization.currentMecha.activeInHierarchy)
        {
            return;
        }

        base.OnUpdate();

        if ( SkillCoolDown )
        {
            // Auto-fires every frame the cooldown is complete. OnAutoTakeSkill decides whether
            // anything actually happens.
            OnAutoTakeSkill();
        }
    }

    /// <summary>
    /// Starts each run in the cooling state from zero, with auto-fire disarmed.
    /// </summary>
    public override void Init()
    {
        base.Init();

        CurrentTimer = 0f;

        SkillStateProperty = SkillState.CoolingState;

        SkillCoolDown = false;
    }

    /// <summary>
    /// The base implementation is not called, so duration modifiers have no effect on this skill.
    /// </summary>
    public override void ModifyValue(float newDuration)
    {

    }

    public override void RefeshSkill()
    {
        ResetSkill();
    }

    /// <summary>
    /// Deactivates the bullet and reparents it to freeNode with local values kept. Its local
    /// position is then zeroed and it is queued for GetBullet.
    /// </summary>
    public void RecycleBullet ( GameObject instance , GameObject prefab )
    {
        instance.SetActive ( false );

        instance.transform.SetParent ( freeNode , false );

        instance.transform.localPosition = Vector3.zero;

        freeBulletContainer.Enqueue ( instance );
    }

    /// <summary>
    /// Both early returns leave SkillCoolDown set, so OnUpdate retries every frame until targets
    /// appear.
    /// </summary>
    public void OnAutoTakeSkill()
    {
        if (BossBattleController.Instance.targetInvalid)
        {
            return;
        }
        currentIndicator.Clear();

        // The list is cleared first, so it only ever holds the current query's targets, chosen
        // according to attackPattern.
        PlayerController.Instance.attackController.GetValidTargets ( currentIndicator , attackPattern );

        if ( currentIndicator.Count == 0 )
        {
            return;
        }

        // Resets the cooldown before TakeSkill, so a volley re-arms a full cooldown later.
        ResetSkill();

        TakeSkill();

      
    }

}
