/*
 * Runs a rocket skill. An animation event fires one large bullet, and delayDropTime later three
 * small bullets drop onto the lanes ahead of the player. Bullets come from a recycle pool; each
 * new instance is wired once to return to the pool and to report hits for extra score. Activation
 * enables the attack box and chooses the explosion effect; the end disables it and may add a
 * shield effect.
 */
using System.Collections.Generic;
using UnityEngine;
using FluffyUnderware.Curvy;
using Gravity.IxvoVia;
using UnityEngine.Serialization;

public class RocketTubeSkill : BaseCharacterSkill , IAnimationEventReceiver
{
	public AttackBox attackBox;
	public GameObject bulletPrefab;
	public Transform bigBulletDirection;
	public GameObject boomfx;
    public GameObject overrideSkillFx;
	public float bigBulletSpeed;
	public Vector3 bigBulletScale = Vector3.one;
	public Vector3 smallBulletScale = Vector3.one;
	public float delayDropTime;
	public float smallBulletRandomRadius;

	[Header("Calculate Bullet Land Position")]
	public float preComputeDistance;

	public float smallBulletInitHeight = 10;

	public bool enableDebug;

	/// <summary>
	/// Time of the last debug shot, used to fire once per second while enableDebug is set.
	/// </summary>
	float lastTime;

	/// <summary>
	/// Set by ShootBigBullet and cleared when the small bullets drop; delayTimer counts up only
	/// while it is set.
	/// </summary>
	bool bulletShooted = false;

	float delayTimer;

	/// <summary>
	/// Inactive bullets waiting to be reused; GetBulletInstance takes from the front.
	/// </summary>
	List<RocketTubeBullet> recycleList;

	RocketTubeBullet currentBigBullet;

	bool fxPositionInit = false;	

    float damageObstacleExtraScore = 0;
    float killEnemyExtraScore = 0;

    GameObject currentBoomFx;
    
	private readonly string skillName = "RocketTubeSkill";

	public override string SkillName
	{
		get
		{
			return skillName;
		}
	}

	private void Awake()
	{
		base.OnAwake();		
		recycleList = new List<RocketTubeBullet>();
	}

	
	void Start()
	{	
		lastTime = Time.time;

		attackBox.damage.sender = PlayerController.Instance.gameObject;
		// Attack box hits add extra score through DamageTarget.
		attackBox.DamageEvent += DamageTarget;
	}
	

	protected override void OnTakeCharacterSkill()
	{
		attackBox.SetEnable(true);		
		SwitchParticleSystem();
	}

	protected override void OnCharacterSkillEnd()
	{
	    attackBox.SetEnable(false);
	    float extralDuration = 0f;
	    // The lookup fills extralDuration through ref; the shield is added only when the ability
	    // is present.
	    var extraShield = GameData.Instance.dataSource.CheckHasAbility(ModifyDataType.SkillShieldDuration, ref extralDuration);


	    if (extraShield)
	    {
            BaseEffect baseEffect = ItemEffectManager.Instance.AddEffect(EffectType.ShieldEffect.ToString(), EffectDisplayType.Collected, false);
	        var modifable = baseEffect as IParaModifiable;
	        if (modifable != null)
	        {
	            modifable.ModifyDuration(extralDuration); 
	        }
        }
	}


	public override void OnUpdate()
	{
		base.OnUpdate();

		if (bulletShooted)
		{
			delayTimer += Time.deltaTime;

			// Example: with delayDropTime 0.5, the big bullet is pooled on the first frame past
			// 0.5 s, and the left, right and current splines each get a small bullet. Only the
			// last of these has a damage box.
			if (delayTimer > delayDropTime)
			{
				RecycleBullet(currentBigBullet);
				
				var lane = PlayerController.Instance.locomotion.CurrentLane;
                var spline = PlayerController.Instance.locomotion.CurrentSpline;
				
				GetCenterLane(spline , lane);

				// A lane side with no spline is skipped by ShootSmallBullet.
				ShootSmallBullet(lane.leftSpline);
				ShootSmallBullet(lane.rightSpline);

				ShootSmallBullet(spline, true);
		
				delayTimer = 0;
				bulletShooted = false;
			}
		}

		if (enableDebug)
		{
			if (Time.time - lastTime > 1)
			{
				lastTime = Time.time;
				ShootBigBullet();
			}
		}
	}

	void RecycleBullet(RocketTubeBullet bullet)
	{
		bullet.gameObject.SetActive(false);
		recycleList.Add(bullet);
	}

	void ShootSmallBullet(CurvySpline spline , bool enableDamageBox = false)
	{
        if(spline == null)
			return;


        RocketTubeBullet bullet = GetBulletInstance();
        Vector3 direction = Vector3.down;
        Vector3 landPosition = Vector3.zero;

		var shootPosition = CalculateSmallBulletShootPosition(ref landPosition , ref direction , spline);

        bullet.transform.position = shootPosition;
        // Small bullets start at rest aimed at their landing point; only the one on the player's
        // spline has its damage box enabled.
        bullet.transform.forward = direction;
        bullet.currentSpeed = 0f;
        bullet.landPosition = landPosition;
		bullet.transform.localScale = smallBulletScale;
        bullet.useGravitySpeed = true;

        bullet.boomFx = currentBoomFx;
        bullet.usePhysicsDetect = true;
		bullet.args = attackBox.damage;
		bullet.enableDamgeBox = enableDamageBox;
    }

    Vector3 CalculateSmallBulletShootPosition(ref Vector3 landPosition , ref Vector3 direction, CurvySpline spline)
    {

        landPosition = CalculateSmallBulletLandPosition(spline);
        // The start point spreads by up to smallBulletRandomRadius around a point
        // smallBulletInitHeight above the landing spot; random.y sets both the height and the
        // forward offset.
        var random = UnityEngine.Random.insideUnitSphere * this.smallBulletRandomRadius;
		var startPosition = landPosition + new Vector3(random.x, this.smallBulletInitHeight + random.y, random.y);
	    // This is a world height, so a bullet never starts below y = smallBulletInitHeight.
	    startPosition.y = Mathf.Clamp(startPosition.y, smallBulletInitHeight, float.MaxValue);

        direction = (landPosition - startPosition).normalized;
        
        return startPosition;
    }

    Vector3 CalculateSmallBulletLandPosition(CurvySpline currentSpline)
    {
        CurvySpline position = currentSpline;
        var localTf = PlayerController.Instance.locomotion.CurrentTF;
        
        // The player's TF is turned into a distance along the given spline and pushed
        // preComputeDistance ahead of the player.
        float distance =position.TFToDistance(localTf);
        float shootDistance = distance + preComputeDistance;
        // Example: at distance 90 with preComputeDistance 20 on a 100-long spline, the point
        // becomes 10 along the next spline. With no next spline, it is 10 along the current one.
        if (shootDistance > currentSpline.Length)
        {
            position = CurvySplineHelper.GetNextSpline(currentSpline);
            shootDistance -= currentSpline.Length;
        }

        if (position == null)
        {
            position = currentSpline;
        }
        
        Vector3 point = position.InterpolateByDistance(shootDistance);
        // The interpolated point is local to the spline, so it is converted to world space.
        return position.transform.TransformPoint(point);
    }

    void GetCenterLane( CurvySpline centerSpline , Lane lane)
    {
        
        if (lane.leftSpline == null)
        {
            centerSpline = lane.rightSpline;
        }
        else if (lane.rightSpline == null)
        {
            centerSpline = lane.leftSpline;
        }

        lane = centerSpline.GetComponent<Lane>();
    }

    RocketTubeBullet GetBulletInstance()
	{
        RocketTubeBullet instance = null;
        // A reused bullet is reactivated and its life timer reset; its event handlers are still
        // attached from creation.
        if (recycleList.Count > 0)
		{
			instance = recycleList[0];		
			instance.gameObject.SetActive(true);
            instance.ResetLifeTimer();
            recycleList.Remove(instance);
		}
		else
		{
			var obj = Instantiate(bulletPrefab);
			instance = obj.GetComponent<RocketTubeBullet>();
			// Handlers are attached only when a bullet is created, so pooled bullets are never
			// subscribed twice.
			instance.BulletBoom += RecycleBullet;
			instance.DamagedEnemy += DamageObstacle;
		}

		return instance;
	}

	void SwitchParticleSystem()
	{
		var hasAbility = false;
		if (GameData.Instance != null)
		{
			// The check also fills killEnemyExtraScore through ref; the override explosion effect
			// is used only when the ability is present.
			hasAbility = GameData.Instance.dataSource.CheckHasAbility(ModifyDataType.SkillKillExtraScore, ref killEnemyExtraScore);
		}

		currentBoomFx = hasAbility ? overrideSkillFx : boomfx;

		damageObstacleExtraScore = GameData.Instance.dataSource.GetFloatParameter(ModifyDataType.SkillDamageObstacleScore);
	}

    void DamageTarget(GameObject other)
    {
        if (GameData.Instance == null)
        {
            return;
        }
        
        
        // An attack box hit on an IEnemy earns killEnemyExtraScore; any other hit earns
        // damageObstacleExtraScore.
        var enemy = other.GetComponent<IEnemy>();
        var extraScore = enemy != null ? killEnemyExtraScore : damageObstacleExtraScore;
	    
        if (ScoreAddController.Instance)
        {
            // The popup shows the score cut to an int, while GameData gets the full float.
            ScoreAddController.Instance.AddScoreItem((int)extraScore);
        }
		
			
        if (enemy == null)
        {            
            GameData.Instance.Score += damageObstacleExtraScore;
        }
        else
        {
            GameData.Instance.Score += killEnemyExtraScore;
        }
    }

    public void DamageObstacle(IDamageable instance)
    {
        if (GameData.Instance == null)
        {
            return;
        }
        
        
        // Bullet hits are scored the same way, but by testing the IDamageable's type rather than a
        // component.
        float extraScore = instance is IEnemy ? killEnemyExtraScore : damageObstacleExtraScore;

        if (ScoreAddController.Instance)
        {
            ScoreAddController.Instance.AddScoreItem((int)extraScore);
        }


        if (instance is IEnemy)
        {
            GameData.Instance.Score += killEnemyExtraScore;
        }
        else
        {
            GameData.Instance.Score += damageObstacleExtraScore;
        }

	    
    }
	
	/// <summary>
	/// The context menu lets the big bullet be fired from the inspector.
	/// </summary>
	[ContextMenu("ShootBigBullet")]
    public void ShootBigBullet()
    {
		RocketTubeBullet bullet = GetBulletInstance();
        var transform = this.transform;
        // The big bullet flies from the skill's own position along bigBulletDirection, without
        // physics detection; its landing starts the small-bullet delay.
        bullet.transform.position = transform.position;
		bullet.transform.forward = bigBulletDirection.forward;
		bullet.currentSpeed = bigBulletSpeed;
		bullet.transform.localScale = bigBulletScale;
        bullet.useGravitySpeed = true;

        bullet.boomFx = currentBoomFx;
        bullet.usePhysicsDetect = false;

        bulletShooted = true;

		currentBigBullet = bullet;
        
    }

	public void OnNotifyAnimationEvent(string message)
	{
		// "Shoot" fires the big bullet; "PlayShootFx" plays the base skill effect.
		if (message == "Shoot")
		{
			ShootBigBullet();
		}
		else if (message == "PlayShootFx")
		{
			skillFx.gameObject.SetActive(true);
			skillFx.Play();
		}
	}
}
