/*
 * Runs a preview stage where a character or mecha model shows either a skill or its normal attack
 * against a row of dummy enemies. PreviewSkill and PreviewNormalAttack load the model (and skill
 * prefab) from Resources, pick a SkillPreviewConfig by name, open a message box whose result
 * callback stops the preview, and set State. Update then drives the skill state machine: Prepare →
 * Taking → Idle on Timer expiry, with enemies hidden at the config's damagePoint, and while Idle
 * the auto-play timer replays the same skill. Attack previews fire bullets from alternating shoot
 * points until previewAttackTimer ends, then restart themselves. Bullets come back through
 * RecycleBullet into per-prefab queues, which are emptied only when an attack preview is stopped.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Gravity.DataBinding;
using DG.Tweening;
using UnityEngine.UI;

public class SkillPreviewController : BindableMonoBehaviour, IBulletContainer
{
	/// <summary>
	/// Cached scene instance behind Instance; Unity's bool conversion treats a destroyed object as
	/// false, so the lookup runs again after the cached one is destroyed.
	/// </summary>
	private static SkillPreviewController instance;
	public static SkillPreviewController Instance {
		get {
			if(!instance) {
				instance = FindObjectOfType<SkillPreviewController>();
			}
			return instance;
		}
	}

    /// <summary>
    /// Inputs for the Test context-menu entry only.
    /// </summary>
    public string testAssetName;
    public string testSkillName;
    public bool testPassiveSkill;

    /// <summary>
    /// Resources folders; the asset or skill name is appended, e.g. CharacterPrefabPath + "Foo"
    /// loads "SkillPreview/Character/Foo".
    /// </summary>
    private const string CharacterPrefabPath = "SkillPreview/Character/";
    private const string MechaPrefabPath = "SkillPreview/Mecha/";
    private const string SkillPrefaPath = "SkillPreview/Skill/";

    public Transform modelPoint;
    public Transform skillPoint;
    public GameObject enemyDeadFx;
    public Vector3 deadFxOffset;
    public Transform[] enemyPoint;
    public GameObject previewCamera;
    /// <summary>
    /// Idle seconds before a finished skill preview is replayed; a fresh timer with this length is
    /// made on every PreviewSkill call.
    /// </summary>
    public float autoPlayFrequency = 2.0f;
    /// <summary>
    /// Seconds between normal-attack shots.
    /// </summary>
    public float attackFrequency = 0.2f;
    /// <summary>
    /// Length of one attack-preview loop before it restarts with healed enemies.
    /// </summary>
    public float normalAttackDuration = 5f;
    /// <summary>
    /// Minimum wait between lock-missile volleys at Medium attack level.
    /// </summary>
    public float targetLockFrequency = 0.75f;
    /// <summary>
    /// Stagger between the bullets of a multi-target skill, one per enemy point.
    /// </summary>
    public float bulletDelayTime = 0.15f;

    /// <summary>
    /// Set once the enemies have been hidden in the current Taking phase, so that happens only once
    /// per cast; cleared by both Preview methods.
    /// </summary>
    private bool damageEnabled;

    private GameObject skillInstance;
    private ParticleSystem skillFx;

    private Animator fxAnimator;
    private Animator animator;

    public SkillPreviewConfig[] previewConfigs;
    public Transform[] shootPoints;
    public Transform freeNode;

    /// <summary>
    /// Phase timer for Prepare and Taking; made in PreviewSkill and replaced on the switch to
    /// Taking.
    /// </summary>
    private Timer timer;
    private string currentSkillPrefabName;
    private string currentAssetName;
    /// <summary>
    /// The spawned model; used as the launch point for forward and curved skill bullets.
    /// </summary>
    private GameObject currentRoleModel;

    private bool passiveSkill;

    /// <summary>
    /// Chosen by name in the Preview methods; when no config matches, it keeps its previous value.
    /// </summary>
    private SkillPreviewConfig currentConfig;


    /// <summary>
    /// Idle, Prepare and Taking belong to skill previews; AttackPreview marks a running
    /// normal-attack loop.
    /// </summary>
    public enum PreviewState
    {
        Idle,
        Prepare,
        Taking,
        AttackPreview
    }

    private PreviewState state;

    /// <summary>
    /// Setting the current value does nothing, so each state's side effects run only on a real
    /// change; AttackPreview has no side effects here.
    /// </summary>
    public PreviewState State {
        get {
            return state;
        }
        set {
            if(state == value) {
                return;
            }
            state = value;
            switch(state) {
                case PreviewState.Idle:
                    // When a preview is closed the model may already have been deactivated before
                    // State is set to Idle, so the trigger is set only on an initialized Animator.
                    if(animator.isInitialized) {
                        animator.SetTrigger("ExitSkill");
                    }
                    ParticleSystemPlayHelper.PlayFx(skillFx, false);
                    // Brings back the enemies that were hidden at the damage point.
                    foreach(var i in enemyPoint)
                    {
                        i.gameObject.SetActive(true);
                    }
                    break;
                case PreviewState.Prepare:
                    animator.SetTrigger("StartSkill");
                    break;
                case PreviewState.Taking:
                    // Entering Taking starts the skill effect, plays the config's clip if one is
                    // named and a manager exists, then fires the skill's bullets.
                    ParticleSystemPlayHelper.PlayFx(skillFx, true);
                    if(GameAudioManager.GetInstance() && !string.IsNullOrEmpty(currentConfig.audioName)) {
                        GameAudioManager.GetInstance().PlaySingleAudio(currentConfig.audioName);
                    }
                    Shoot();
                    break;
            }
        }
    }

	void Start()
	{
	    // These three timers are built once from the inspector values, and the pool must exist
	    // before any bullet is dequeued or recycled.
	    previewAttackTimer = new Timer(normalAttackDuration, false);
	    normalAttackTimer = new Timer(attackFrequency, false);
	    lockMissileTimer = new Timer(targetLockFrequency, false);
	    freeBulletContainer = new Dictionary<GameObject, Queue<GameObject>>();

        // Copies the shared health, hit effect and death effect settings into every dummy enemy.
        foreach(var i in previewEnemys)
        {
            i.maxHP = maxHP;
            i.currentEnemyHP = maxHP;
            i.hurtFx = hurtFx;
            i.deadFxOffset = deadFxOffset;
            i.enemyDeadFx = enemyDeadFx;
        }
	}
    /// <summary>
    /// Both auto-play and attack timers tick every frame; the skill timer below advances only in
    /// Prepare or Taking with a config selected.
    /// </summary>
    void Update()
    {
        UpdateAutoPlayTimer();
        UpdateNormalAttack();
        if(State == PreviewState.Idle || State == PreviewState.AttackPreview || currentConfig == null) {
            return;
        }

        timer.Update();
        // The damage moment: once the Taking timer passes damagePoint, the target (or every enemy
        // point) gets a death effect offset by deadFxOffset and is hidden until the state returns
        // to Idle.
        if(!damageEnabled && State == PreviewState.Taking && timer.Exceed(currentConfig.damagePoint)) {
            // currentTarget is the point that ShootSingleBullet picked for this cast.
            if(currentConfig.singleTarget) {
                ParticlePool.Instance.SkillPreviewCreateFx(enemyDeadFx, currentConfig.currentTarget.position + deadFxOffset, Quaternion.identity);
                currentConfig.currentTarget.gameObject.SetActive(false);
            } else {
                foreach(var item in enemyPoint) {
                    ParticlePool.Instance.SkillPreviewCreateFx(enemyDeadFx, item.position + deadFxOffset, Quaternion.identity);
                    item.gameObject.SetActive(false);
                }
            }
            damageEnabled = true;
        }
        // Prepare lasts prepareDuration, then a new timer of skillDuration runs for Taking, after
        // which Idle lets the auto-play countdown begin.
        if(timer.IsEnd) {
            if(State == PreviewState.Prepare) {
                State = PreviewState.Taking;
                timer = new Timer(currentConfig.skillDuration, false);
            } else if(State == PreviewState.Taking) {
                State = PreviewState.Idle;
            }
        }
    }

    /// <summary>
    /// Plays the test skill at star level 1 with the preview active, so it then auto-replays.
    /// </summary>
    [ContextMenu("Test")]
    void Test()
    {
        PreviewSkill(1,testAssetName, testSkillName,testPassiveSkill, true);
    }

    /// <summary>
    /// Counts down only while a skill preview is active and Idle; when it ends, the same skill is
    /// played again with the stored star level, asset and passive flag.
    /// </summary>
    private void UpdateAutoPlayTimer()
    {
        if(!isPreviewActive) {
            return;
        }

        if(State != PreviewState.Idle) {
            return;
        }

        autoPlayTimer.Update();
        if(autoPlayTimer.IsEnd) {
            autoPlayTimer.Reset();
            PreviewSkill(currentStarLevel, currentAssetName, currentSkillPrefabName, passiveSkill, true);
        }
    }

    /// <summary>
    /// Each frame advances all three attack timers; a shot fires every attackFrequency, and lock
    /// missiles go out only on a shot frame after the lock timer has ended, e.g. with 0.2 and 0.75
    /// a volley rides on the first shot at or after 0.75 s.
    /// </summary>
    private void UpdateNormalAttack()
    {
        if(!isPreviewActive) {
            return;
        }
        if(State != PreviewState.AttackPreview) {
            return;
        }
        normalAttackTimer.Update();
        previewAttackTimer.Update();
        lockMissileTimer.Update();
        if(normalAttackTimer.IsEnd) {
            normalAttackTimer.Reset();
            DoNormalAttack();
            if(lockMissileTimer.IsEnd) {
                TargetLockAttack();
                lockMissileTimer.Reset();
            }
        }

        // State is set to Idle first because PreviewNormalAttack returns early unless Idle; the
        // call heals the enemies, re-enters AttackPreview and passes the exit callback on.
        if(previewAttackTimer.IsEnd) {
            previewAttackTimer.Reset();
            State = PreviewState.Idle;
            PreviewNormalAttack(currentStarLevel, currentAssetName, true, isCharacterAttack,(int)currentAttackLevel ,ExitSkillPreview);
        }
    }

    // 锁定导弹攻击预览
    private void TargetLockAttack()
    {
        // Only at Medium level and with a lock-missile prefab: three missiles, one per Road value
        // starting at Left, launched from alternating shoot points and aimed at enemyPoint[0..2],
        // so at least three enemy points and two shoot points are needed.
        if(currentConfig == null || currentConfig.lockMissilePrefab == null) {
            return;
        }
        if(currentAttackLevel != AttackLevel.Medium) {
            return;
        }
        TargetLockSkill.Road road = TargetLockSkill.Road.Left;
        GameObject prefab = currentConfig.lockMissilePrefab;
        for(int i = 0; i < 3; i++) {
            GameObject bullet = null;
            // Reuses a parked instance of this prefab if one is queued; the prefab passed to Init
            // is the pool key RecycleBullet later uses.
            if(freeBulletContainer.ContainsKey(prefab) && freeBulletContainer[prefab].Count > 0) {
                bullet = freeBulletContainer[prefab].Dequeue();
            } else {
                bullet = Instantiate(prefab) as GameObject;
            }
            Transform targetPoint = null;
            if(isLeftAttack) {
                targetPoint = shootPoints[0];
            }
            else {
                targetPoint = shootPoints[1];
            }
            isLeftAttack = !isLeftAttack;
            bullet.SetActive(true);
            // Detaches the bullet from freeNode, where recycled bullets are parked.
            bullet.transform.SetParent(null);
            bullet.transform.position = targetPoint.position;
            var bulletScript = bullet.GetComponent<TargetLockMissile>();
            bulletScript.Init(prefab,currentConfig.initVelocity, this,null, road);
            bulletScript.SetVirtualTarget(enemyPoint[i].position);
            road++;
        }
    }

    // 三连攻击预览
    private void AttackMultipleBullet(Transform shootPoint, bool isLeftShootPoint)
    {
        // Maximum-level volley: three bullets from one shoot point aimed at height 1 and the depth
        // of enemyPoint[1], at the model's x minus 2.5, plus 2.5, and equal; e.g. model x 0 gives
        // targets at -2.5, 2.5 and 0.
        var modelTransform = this.modelPoint;
        GameObject prefab = currentConfig.bulletPrefab;
        float positionZ = this.enemyPoint[1].position.z;
        for(int i = 0; i < 3; i++) {
            GameObject bullet = null;
            if(freeBulletContainer.ContainsKey(prefab) && freeBulletContainer[prefab].Count > 0) {
                bullet = freeBulletContainer[prefab].Dequeue();
            } else {
                bullet = Instantiate(prefab) as GameObject;
            }
            bullet.SetActive(true);
            bullet.transform.SetParent(null);
            bullet.transform.position = shootPoint.position;
            var script = bullet.GetComponent<Bullet>();
            script.InitBullet(prefab, currentConfig.initVelocity, this, null);
            script.PlayFx(isLeftShootPoint);
            if(i == 0) {
                Vector3 target = new Vector3(modelTransform.transform.position.x - 2.5f, 1.0f, positionZ);
                script.SetVirtualTarget(target);
            } else if(i == 1) {
                Vector3 target = new Vector3(modelTransform.transform.position.x + 2.5f, 1.0f, positionZ);
                script.SetVirtualTarget(target);
            } else {
                Vector3 target = new Vector3(modelTransform.transform.position.x, 1.0f, positionZ);
                script.SetVirtualTarget(target);
            }
        }
    }

    // 普通攻击预览
    private void DoNormalAttack()
    {
        // Plays the attack sound on each shot; Maxium level hands off to the triple volley, other
        // levels fire one pooled bullet from the next shoot point.
        GameObject instance = null;
        Transform shootPoint = null;
        if(GameAudioManager.GetInstance()) {
            GameAudioManager.GetInstance().PlayMultipleAudio(AudioName.Attack, this);
        }

        if(currentAttackLevel == AttackLevel.Maxium) {
            if(isLeftAttack) {
                shootPoint = shootPoints[0];
            }
            else {
                shootPoint = shootPoints[1];
            }
            AttackMultipleBullet(shootPoint, isLeftAttack);
            isLeftAttack = !isLeftAttack;
            return;
        }
        var config = currentConfig;
        if(freeBulletContainer != null && freeBulletContainer.ContainsKey(config.bulletPrefab) && freeBulletContainer[config.bulletPrefab].Count > 0) {
            instance = freeBulletContainer[config.bulletPrefab].Dequeue();
        } else {
            instance = Instantiate(config.bulletPrefab) as GameObject;
        }
        if(isLeftAttack) {
            shootPoint = shootPoints[0];
        } else {
            shootPoint = shootPoints[1];
        }
        isLeftAttack = !isLeftAttack;
        instance.SetActive(true);
        instance.transform.SetParent(null);
        instance.transform.position = shootPoint.position;
        var script = instance.GetComponent<Bullet>();
        script.InitBullet(config.bulletPrefab, config.initVelocity, this, null);
        script.PlayFx(isLeftAttack);
    }
    /// <summary>
    /// Runs on entering Taking; a config without bulletPrefab shows only the effect. Multi-target
    /// patterns stop any running volley before starting a new one so two never overlap.
    /// </summary>
    private void Shoot()
    {
        if(currentConfig.bulletPrefab == null) {
            return;
        }
        if(GameAudioManager.GetInstance())
        {
            GameAudioManager.GetInstance().PlaySingleAudio(AudioName.PassivenSkill);
        }
        if(
            currentConfig.attackPattern == TargetLockSkill.AttackPattern.MultipleTarget ||
            currentConfig.attackPattern == TargetLockSkill.AttackPattern.MultipleTargetTop ||
            currentConfig.attackPattern == TargetLockSkill.AttackPattern.MultipleTargetLocked
            ) {
            StopAllCoroutines();
            StartCoroutine(ShootMultipleBullet());
        } else {
            ShootSingleBullet();
        }
    }

    private void ShootSingleBullet()
    {
        // Single bullets are fired only for passive skills.
        if(!passiveSkill) {
            return;
        }
        // Random.Range with ints excludes the maximum, so with three points the index is 0, 1 or
        // 2; ForwardSingleTarget then overrides it with the last point.
        int rand = UnityEngine.Random.Range(0, enemyPoint.Length);
        currentConfig.currentTarget = enemyPoint[rand];

        if(currentConfig.attackPattern == TargetLockSkill.AttackPattern.ForwardSingleTarget) {
            currentConfig.currentTarget = enemyPoint[enemyPoint.Length - 1];
        }

        // Skill bullets are instantiated directly rather than taken from the pool, and are given
        // no container.
        var bullet = Instantiate(currentConfig.bulletPrefab) as GameObject;
        bullet.SetActive(true);
        bullet.transform.SetParent(null);
        switch(currentConfig.attackPattern) {
            case TargetLockSkill.AttackPattern.DownSingleTarget:
            case TargetLockSkill.AttackPattern.ForwardSingleTarget: {
                    var moveAtTarget = bullet.GetComponent<Bullet>();
                    // DownSingleTarget spawns bulletShootHeight above the target and moves down;
                    // ForwardSingleTarget spawns that high above the model and moves forward.
                    if(currentConfig.attackPattern == TargetLockSkill.AttackPattern.DownSingleTarget) {
                        Vector3 bulletPosition = currentConfig.currentTarget.position;
                        bulletPosition.y += currentConfig.bulletShootHeight;
                        bullet.transform.position = bulletPosition;
                        moveAtTarget.InitBullet(currentConfig.bulletPrefab,currentConfig.initVelocity,null,null, Vector3.down, true);
                    } else if(currentConfig.attackPattern == TargetLockSkill.AttackPattern.ForwardSingleTarget) {
                        Vector3 bulletPosition = currentRoleModel.transform.position;
                        bulletPosition.y += currentConfig.bulletShootHeight;
                        bullet.transform.position = bulletPosition;
                        moveAtTarget.InitBullet(currentConfig.bulletPrefab, currentConfig.initVelocity, null, null, Vector3.forward, false);
                    }
                    moveAtTarget.SetVirtualTarget(currentConfig.currentTarget.position);
                    break;
                }
            case TargetLockSkill.AttackPattern.Locked: {
                    var lockAtTarget = bullet.GetComponent<Bullet>();
                    // "EarthPassiveSkill" launches from the model and follows its MoveCurve to the
                    // target; every other Locked skill appears directly on the target.
                    if(currentConfig.skillName == "EarthPassiveSkill") {
                        Vector3 bulletPosition = currentRoleModel.transform.position;
                        bullet.GetComponent<MoveCurve>().target = currentConfig.currentTarget.gameObject;
                        bulletPosition.y += currentConfig.bulletShootHeight;
                        bullet.transform.position = bulletPosition;
                        bullet.GetComponent<MoveCurve>().Move();
                        lockAtTarget.InitBullet(currentConfig.bulletPrefab,currentConfig.initVelocity,null,null, Vector3.forward, false);
                    } else {
                        Vector3 bulletPosition = currentConfig.currentTarget.position;
                        bullet.transform.position = bulletPosition;
                        lockAtTarget.InitBullet(currentConfig.bulletPrefab,currentConfig.initVelocity,null,null, Vector3.forward, false);
                    }
                    lockAtTarget.touchGround = true;
                    break;
                }
        }
    }

    /// <summary>
    /// One bullet per enemy point, bulletDelayTime apart. The pattern and passive checks repeat
    /// Shoot's because this is a coroutine. Locked bullets appear on each enemy; Top bullets spawn
    /// bulletShootHeight above it; plain MultipleTarget launches that high above the model. The
    /// loop index, cast to Road, sets each bullet's rotation.
    /// </summary>
    private IEnumerator ShootMultipleBullet()
    {
        if(!passiveSkill || currentConfig.bulletPrefab == null || currentConfig.attackPattern != TargetLockSkill.AttackPattern.MultipleTarget && currentConfig.attackPattern != TargetLockSkill.AttackPattern.MultipleTargetTop && currentConfig.attackPattern != TargetLockSkill.AttackPattern.MultipleTargetLocked) {
            yield break;
        }
        int index = 0;
        foreach(var item in enemyPoint) {
            var bulletInstance = Instantiate(currentConfig.bulletPrefab) as GameObject;
            bulletInstance.SetActive(true);
            bulletInstance.transform.SetParent(null);
            if(currentConfig.attackPattern == TargetLockSkill.AttackPattern.MultipleTargetLocked) {
                var script = bulletInstance.GetComponent<Bullet>();
                var bulletPosition = item.position;
                bulletInstance.transform.position = bulletPosition;
                script.InitBullet(currentConfig.bulletPrefab, currentConfig.initVelocity, this, null, Vector3.forward, false);
                script.touchGround = true;
            } else {
                var script = bulletInstance.GetComponent<GoldPassiveSkillBullet>();
                var bulletPosition = (currentConfig.attackPattern == TargetLockSkill.AttackPattern.MultipleTargetTop) ? item.position : animator.transform.position;
                bulletPosition.y += currentConfig.bulletShootHeight;
                bulletInstance.transform.position = bulletPosition;
                script.InitBullet(currentConfig.bulletPrefab, currentConfig.initVelocity, null,null,item.forward, true);
                script.SetVirtualTarget(item.position);
                script.SetRotation((TargetLockSkill.Road)index);
            }
            index++;
            yield return new WaitForSeconds(bulletDelayTime);
        }
    }

    /// <summary>
    /// Dummy-enemy settings, copied into previewEnemys in Start; maxHP also refills their health
    /// whenever an attack preview starts or loops.
    /// </summary>
    [Header("NormalAttackTarget")]
    public float maxHP;
    public Transform target;
    public GameObject hurtFx;
    public PreviewEnemy[] previewEnemys;

    /// <summary>
    /// PreviewNormalAttack raises any value below 1 to Normal. Normal fires single bullets, Medium
    /// adds lock missiles, Maxium fires triple volleys.
    /// </summary>
    public enum AttackLevel 
    {
        Normal = 1,
        Medium = 2,
        Maxium = 3
    }

    /// <summary>
    /// Gates both the auto-play and the attack loops; set from the flag of the last Preview call.
    /// </summary>
    private bool isPreviewActive;
    private Timer autoPlayTimer;
    /// <summary>
    /// Invoked when an attack preview is stopped; ResultCallBack clears it afterwards.
    /// </summary>
    private System.Action ExitSkillPreview;

    /// <summary>
    /// Alternates shots between shootPoints[0] and shootPoints[1].
    /// </summary>
    private bool isLeftAttack;
    private Timer normalAttackTimer;
    private bool isCharacterAttack;

    // 预览普通攻击
    private Timer previewAttackTimer;
    private Timer lockMissileTimer;

    // 对象池部分
    Dictionary<GameObject, Queue<GameObject>> freeBulletContainer;
    // 攻击预览等级（普通，中级，高级）
    AttackLevel currentAttackLevel;
    /// <summary>
    /// Passed to CharacteristicsController and reused on every replay or loop.
    /// </summary>
    int currentStarLevel;

    // 取消按钮回调
    private void ResultCallBack(MessageBoxResult obj)
    {
        if(State == PreviewState.AttackPreview) {
            // 立即停止攻击预览
            PreviewNormalAttack(0,currentAssetName, false,isCharacterAttack, (int)currentAttackLevel);
        } else {
            PreviewSkill(0, currentAssetName, currentSkillPrefabName, passiveSkill, false);
        }
        StopAllCoroutines();
        currentConfig = null;
        State = PreviewState.Idle;
        ExitSkillPreview = null;
    }

    /// <summary>
    /// Enables the model's characteristics for the current star level when it has a
    /// CharacteristicsController.
    /// </summary>
    private void UpdateCharacteristic()
    {
        var charactristic = currentRoleModel.GetComponent<CharacteristicsController>();
        if(charactristic) {
            charactristic.SetEnableCharacteristics(currentStarLevel);
        }
    }

    /// <summary>
    /// flag true starts a loop (ignored unless Idle); flag false stops it.
    /// </summary>
    public void PreviewNormalAttack(int starLevel, string assetName, bool flag,bool isCharacter,int attackLevel, System.Action OnExit = null)
    {
        if(flag && State != PreviewState.Idle) {
            return;
        }

        foreach(var item in previewEnemys) {
            item.currentEnemyHP = maxHP;
        }

        // attackLevel 0, as ResultCallBack passes for the current level of an unset preview,
        // becomes Normal.
        currentAttackLevel = (AttackLevel)Math.Max(attackLevel, 1);
        isPreviewActive = flag;
        if(flag) {
            currentStarLevel = starLevel;
            isCharacterAttack = isCharacter;
            passiveSkill = false;
            MessageBoxManager.Instance.Open("SkillPreviewMessageBox", new MessageBoxManager.MessageBoxArgs{ titleText = "攻击预览", resultCallback = ResultCallBack });
            ExitSkillPreview = OnExit;
        } else {
            MessageBoxManager.Instance.Close("SkillPreviewMessageBox", true);
            // Destroys only the parked bullets.
            foreach(var pair in freeBulletContainer) {
                foreach(var item in pair.Value) {
                    GameObject.Destroy(item);
                }
                pair.Value.Clear();
            }
            freeBulletContainer.Clear();
            State = PreviewState.Idle;
            if(ExitSkillPreview != null) {
                ExitSkillPreview();
            }
        }

        damageEnabled = false;
        previewCamera.SetActive(flag);
        if(!flag) {
            if(animator) {
                animator.Play("Idle",0);
                animator.gameObject.SetActive(false);
            }
            if(skillInstance) {
                skillInstance.SetActive(false);
            }
            return;
        }
        // The model is reloaded only when the asset name changes; isCharacter chooses the
        // Character or Mecha folder.
        if(assetName != currentAssetName) {
            if(animator) {
                GameObject.Destroy(animator.gameObject);
            }
            var path = (isCharacter ? CharacterPrefabPath + assetName : MechaPrefabPath + assetName);
            var prefab = Resources.Load<GameObject>(path);
            var instance = Instantiate(prefab) as GameObject;
            instance.transform.SetParent(modelPoint, false);
            instance.transform.localPosition = Vector3.zero;
            instance.transform.localRotation = Quaternion.identity;
            instance.transform.localScale = Vector3.one;
            animator = instance.GetComponent<Animator>();
            currentAssetName = assetName;
            currentRoleModel = instance;
        }
        // Attack previews look up their config by asset name, while PreviewSkill uses the skill
        // name.
        foreach(var item in previewConfigs) {
            if(item.skillName == assetName) {
                currentConfig = item;
                break;
            }
        }

        // AttackPreview has no setter side effect; the ATK clip is started directly on layer 0.
        State = PreviewState.AttackPreview;
        animator.gameObject.SetActive(true);
        animator.Play("ATK",0);
        UpdateCharacteristic();
    }

    /// <summary>
    /// flag true starts a skill preview (ignored unless Idle); flag false hides the model and skill
    /// object. A new autoPlayTimer on every call means each replay waits the full autoPlayFrequency
    /// after returning to Idle.
    /// </summary>
    public void PreviewSkill(int starLevel, string assetName, string skillName, bool isPassiveSkill, bool flag)
    {
        if(flag && State != PreviewState.Idle)
        {
            return;
        }
        autoPlayTimer = new Timer(autoPlayFrequency, false);
        isPreviewActive = flag;
        if(flag) {
            currentStarLevel = starLevel;
            passiveSkill = isPassiveSkill;
            if(MessageBoxManager.Instance) {
                // The title differs for passive (character) and mecha skills.
                MessageBoxManager.Instance.Open("SkillPreviewMessageBox", new MessageBoxManager.MessageBoxArgs { titleText = isPassiveSkill ? "角色技能预览" : "机甲技能预览", resultCallback = ResultCallBack });
            }
        } else {
            if(MessageBoxManager.Instance) {
                MessageBoxManager.Instance.Close("SkillPreviewMessageBox", true);
            }
        }

        damageEnabled = false;
        previewCamera.SetActive(flag);
        if(!flag) {
            if(animator) {
                animator.gameObject.SetActive(false);
            }
            if(skillInstance) {
                skillInstance.SetActive(false);
            }
            return;
        }
        if(assetName != currentAssetName) {
            if(animator) {
                GameObject.Destroy(animator.gameObject);
            }
            var path = (isPassiveSkill ? CharacterPrefabPath + assetName : MechaPrefabPath + assetName);
            var prefab = Resources.Load<GameObject>(path);
            var instance = Instantiate(prefab) as GameObject;
            instance.transform.SetParent(modelPoint,false);
            instance.transform.localPosition = Vector3.zero;
            instance.transform.localRotation = Quaternion.identity;
            instance.transform.localScale = Vector3.one;
            animator = instance.GetComponent<Animator>();
            currentAssetName = assetName;
            currentRoleModel = instance;
        }
        // The skill object is rebuilt only when the skill name changes; passive skills always load
        // the fixed RedPassiveSkill prefab. skillFx is its first ParticleSystem, inactive ones
        // included.
        if(skillName != currentSkillPrefabName) {
            if(skillInstance) {
                GameObject.Destroy(skillInstance);
                skillInstance = null;
            }
            if(skillInstance == null) {
                var path = isPassiveSkill ? "SkillPreview/Skill/RedPassiveSkill" : (SkillPrefaPath + skillName);
                var prefab = Resources.Load<GameObject>(path);
                skillInstance = Instantiate(prefab) as GameObject;
                skillInstance.transform.SetParent(skillPoint,false);
                skillInstance.transform.localPosition = Vector3.zero;
                skillInstance.transform.localRotation = Quaternion.identity;
                skillInstance.transform.localScale = Vector3.one;
                skillFx = skillInstance.GetComponentInChildren<ParticleSystem>(true);
            }
            currentSkillPrefabName = skillName;
        }
        foreach(var item in previewConfigs) {
            if(item.skillName == skillName) {
                currentConfig = item;
                break;
            }
        }
        // The Prepare trigger is set here, and setting State below also fires StartSkill.
        if(animator) {
            animator.gameObject.SetActive(true);
            animator.SetTrigger("Prepare");
        }
        if(skillInstance) {
            skillInstance.SetActive(true);
        }
        State = PreviewState.Prepare;
        // Reads prepareDuration, so a config must have been selected by this or an earlier call.
        timer = new Timer(currentConfig.prepareDuration, false);
        UpdateCharacteristic();
    }

    /// <summary>
    /// Deactivates the bullet, parks it at freeNode's origin and queues it under its prefab,
    /// creating the queue on first use.
    /// </summary>
    public void RecycleBullet(GameObject instance, GameObject prefab)
    {
        instance.SetActive(false);
        instance.transform.SetParent(freeNode,false);
        instance.transform.localPosition = Vector3.zero;
        if(freeBulletContainer.ContainsKey(prefab)) {
            freeBulletContainer[prefab].Enqueue(instance);
        } else {
            var queue = new Queue<GameObject>();
            queue.Enqueue(instance);
            freeBulletContainer.Add(prefab, queue);
        }
    }

    /// <summary>
    /// Per skill or asset settings, matched by skillName. prepareDuration and skillDuration time
    /// the two skill phases, and damagePoint is the time into Taking when enemies die.
    /// </summary>
    [Serializable]
    public class SkillPreviewConfig
    {
        public string skillName;
        public float prepareDuration;
        public float skillDuration;
        public bool singleTarget;
        public float damagePoint;
        public GameObject bulletPrefab;
        public GameObject lockMissilePrefab;
        public TargetLockSkill.AttackPattern attackPattern;
        public float bulletShootHeight;
        public float initVelocity;
        public string audioName;
        /// <summary>
        /// Internal, so Unity does not serialize it; set at runtime by ShootSingleBullet.
        /// </summary>
        internal Transform currentTarget;
    }
}
