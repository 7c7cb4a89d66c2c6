using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Runs the card-skill panel. LoadData assigns skills to the cards, and a click on a card starts
/// the play sequence. The chosen card moves under the animation node while the others are parked
/// and their skills cancelled, and time scaling and the animator are started. Update counts in
/// unscaled time: it slides the card to the node origin over fadeTime, then after animationDuration
/// resets every card and fires the chosen skill. One static instance is set in Awake, cleared in
/// OnDisable and searched for lazily.
/// </summary>
public class PokerController : MonoBehaviour {

	public PokerItem[] pokers;
	public Transform animationNode;
	public Animator animator;
	public GameObject cameraInstance;
	public string iconName;
	public float animationDuration;
	public ParticleSystem fx;
	public float fadeTime = 1f;
	public Transform frameEffect;
	public TimeScaleController timeScale;

	bool animationEnabled;
	float timer;
	PokerItem currentItem;
	bool fadeIn;

	Vector3 frameEffectLocalPosition;

	// 	卡牌的 instance
	static PokerController instance;
	public static PokerController Instance
	{
		get {
			// Uses Unity's destroyed-object check, so a disabled or destroyed panel triggers a
			// fresh scene search.
			if( !instance )
			{
				instance = GameObject.FindObjectOfType< PokerController >();
			}
			return instance;
		}
	}

	void OnDisable()
	{
		instance = null;
	}

	// Use this for initialization
	void Awake ()
	{
		instance = this;
	}

	void Start() {
		animationEnabled = false;
		cameraInstance.SetActive(false);
		frameEffectLocalPosition = frameEffect.localPosition;
	}

	// Update is called once per frame
	void Update () {
		if( !animationEnabled ) {
			return;
		}

		// Unscaled time keeps the sequence running while EnableTimeScale changes the game speed.
		timer += Time.unscaledDeltaTime;

		if( timer > animationDuration ) {
			timer = 0;
			animationEnabled = false;

			foreach( var poker in pokers ) {
				// Cards marked empty stay hidden after the reset.
				poker.gameObject.SetActive( !poker.emptyPoker );
				poker.transform.SetParent( animationNode, false );

				poker.transform.localPosition = poker.originalLocalPosition;
				poker.transform.localRotation = poker.originalLocalRotation;
			}

			fx.gameObject.SetActive( false );

			Camera camera = cameraInstance.GetComponent< Camera >();

			// The card's screen position under the panel camera becomes the skill's starting
			// point.
			Vector3 pos = camera.WorldToScreenPoint( currentItem.transform.position );
			currentItem.Skill.moveStartPosition = pos;

			currentItem.Skill.TakeSkill();
		}

		if( fadeIn && currentItem) {
			// For example, with a fadeTime of 1 and a timer of 0.5, the card sits halfway between
			// its resting pose and the node origin.
			float t = Mathf.Clamp01( timer/ fadeTime );

			currentItem.transform.localPosition = Vector3.Lerp( currentItem.originalLocalPosition, Vector3.zero, t );
			currentItem.transform.localRotation = Quaternion.Lerp( currentItem.originalLocalRotation, Quaternion.identity, t );

			if( timer > fadeTime ) {
				fadeIn = false;
				Vector3 offset = frameEffectLocalPosition;
				// Shifts the frame effect by the card's final depth.
				offset.z += currentItem.transform.localPosition.z;
				frameEffect.localPosition = offset;
			}
		}
	}

	/// <summary>
	/// </summary>
	/// <param name="enable">Enable.</param>
	public void SetEnablePokerPanel( bool enable ) {
		cameraInstance.SetActive( enable );
	}

	/// <summary>
	/// </summary>
	/// <param name="poker">Poker.</param>
	public void OnPinterClick( PokerItem poker ) {
		// Clicks are ignored while a card sequence is already playing, and also for a dead or
		// skill-locked player.
		if( animationEnabled ) {
			return;
		}

		var player = PlayerController.Instance;

		if( player == null ) {
			return;
		}

		if( player.IsDead || player.IsSkillLocked ) return;

		foreach( var p in pokers ) {
			if( p != poker ) {
				// The other cards keep their world pose under this transform, and their skills are
				// cancelled.
				p.transform.SetParent( this.transform, true );
				p.CancelSkill();

			} else {
				p.transform.SetParent( animationNode, true );
			}
		}

		fadeIn = true;

		currentItem = poker;

		timeScale.EnableTimeScale( true );

		animationEnabled = true;

		animator.SetTrigger( "MoveOut" );

		currentItem.cdFx.SetActive( false );
	}

	public void LoadData() {
		bool debug = GameData.Instance.UseExternalData; 

		if( debug ) {

			BagManager bagManager = BagManager.Instance;
			List< EquipmentItemModel > items = new List<EquipmentItemModel>();

			foreach( var poker in pokers ) {
				poker.emptyPoker = true;
			}

			int pose = 0;

			foreach( EquipmentItemModel item in items ) {
				pokers[ pose ].SetData( item );
				pokers[ pose ].emptyPoker = false;
				pose++;
			}
		}

		// In tutorial mode every card is emptied and has no skill.
		if( GameData.Instance.tutorialMode ) {
			foreach( var poker in pokers ) {
				poker.Skill = null;
				poker.emptyPoker = true;
				poker.Init();
			}
			return;
		}

		int pos = 0;
		SkillManager skillM = PlayerController.Instance.skillManager;

		List< BaseSkill > skillList = skillM.debugPokerSkillList;

		foreach( var poker in pokers ) {
			if( !debug ) {
				// Skills are taken by card index, so the list needs at least as many entries as
				// there are cards.
				poker.Skill = skillList[ pos ];
				poker.emptyPoker = false;
			}
			poker.Init();

			pos++;
		}
	}

	void OnAnimationEvent()
	{
		if( currentItem )
			currentItem.gameObject.SetActive( false );

		fx.gameObject.SetActive( false );
	}

	void OnPlayBomb()
	{
		// Shows and replays the burst effect when the animation fires its event; Update hides it
		// again at the end of the sequence.
		fx.gameObject.SetActive( true );
		fx.Play();
	}
}
