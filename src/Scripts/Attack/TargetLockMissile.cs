using UnityEngine;


/// <summary>
/// Moves a homing missile. Init must run first: it creates the life and turn timers and aims the
/// missile along a random upward pitch, with a yaw chosen by the road. Each Update then moves the
/// missile along its forward vector at a speed that grows every frame. Over lockLerpTime it also
/// blends its heading from the start direction toward the target. A trigger hit on a tagged
/// collider applies damage, then Kill hands the object back to its owner's pool or destroys it.
/// </summary>
public class TargetLockMissile : MonoBehaviour, IDynamicGroupElement {
	public Vector2 forwardAngle  = new Vector2( -30, 30 ) ;

	public Vector2 horizontalAngle = new Vector2( -15, 15 ) ;

	public float acceleration;

	public float lockLerpTime;

	[Tag]
	public string[] targetTags;

	public float maxLifeTime = 3;

	Timer timer;
	Timer rotateTimer;

	public DamageArgs damageArgs;	
	IBulletContainer owner;

	float velocity;

	GameObject prefab;

	Vector3 startForward;

	AttackController.BulletIndicator indicator;

	Vector3 targetPosition;

	// Update is called once per frame
	void Update () {

		timer.Update();
		rotateTimer.Update();

		if( timer.IsEnd ) {
			Kill();
		}

		float distance = velocity * Time.deltaTime;

		Vector3 delta = distance * transform.forward;

		transform.position += delta;
		velocity += acceleration * Time.deltaTime;

		// Follows the live target while it stays valid; otherwise the last known or virtual
		// position is kept.
		if( indicator != null && indicator.slicableTarget != null &&  indicator.slicableTarget.IsValidTarget ){
			targetPosition = indicator.slicableTarget.CurrentPosition;
		}

		var dir = ( targetPosition - transform.position ).normalized;

		// When the missile is heading down and the target lies behind it, the heading is left
		// unchanged.
		if( transform.forward.y <= 0 && Vector3.Dot( transform.forward, dir ) < 0  ){
		}
		else
		{
			// Blends from the launch direction to the current target direction; once rotateTimer
			// ends, the missile points straight at the target.
			transform.forward = Vector3.Lerp( startForward, dir, rotateTimer.NormalizedTime );
		}
	}

	void OnTriggerEnter( Collider other ) {

		if(  !Tag.CheckTag( other, targetTags  ) ) return;

		// Ground contacts are ignored until the turn toward the target has finished.
		if( other.CompareTag( "Ground" ) && rotateTimer.IsEnd == false ){ 
			return;
		}

		// The IDamageable is looked up on the attached rigidbody when there is one, otherwise on
		// the collider itself.
		IDamageable damage = other.attachedRigidbody?other.attachedRigidbody.GetComponent< IDamageable >(): other.GetComponent< IDamageable >();

		if( damage != null ) {
			damage.Damage( damageArgs );
		}

		Kill();
	}

	public void Init( GameObject bulletPrefab, float v, IBulletContainer controller, AttackController.BulletIndicator target, TargetLockSkill.Road road ) {

		timer = new Timer( maxLifeTime, false );

		rotateTimer = new Timer( lockLerpTime, false );

		float horizontal = 0;

		if( road == TargetLockSkill.Road.Left ) {
			horizontal = horizontalAngle.x;
		} else if( road == TargetLockSkill.Road.Right ) {
			horizontal = horizontalAngle.y;
		}

		// Rotates Vector3.up, so the missile starts roughly upward. With the defaults and road
		// Left, the yaw is -15 and the pitch is random between -30 and 30.
		var inc = Random.Range( forwardAngle.x, forwardAngle.y );
		var q2 = Quaternion.Euler( inc, horizontal,0 );
		var dir = q2 * Vector3.up ;

		velocity = v;

		prefab = bulletPrefab;

		owner = controller;

		indicator = target;

		transform.forward = dir.normalized;

		startForward = transform.forward;

		// With no target, targetPosition keeps its previous value until SetVirtualTarget sets one.
		if( target != null ){
			targetPosition = target.slicableTarget.CurrentPosition;
		}

	}

	public void SetVirtualTarget( Vector3 position ) {
		targetPosition = position;
	}

	public void Kill() {
		if( owner != null ) {
			owner.RecycleBullet( gameObject, prefab );
		} else {
			Destroy( gameObject );
		}
	}
}
