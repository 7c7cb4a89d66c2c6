/*
 * Runs a two-stage intro cutscene before gameplay starts. Start hides the game GUI and event
 * system, loads the character model from Resources, and then waits for either the level's
 * GameInitialized event (when playOnStart is set) or the sensor trigger. PlayFirstAnimation starts
 * a timed first stage, and LateUpdate counts it down, optionally plays a second stage, and then
 * calls ExitAnimation to give the scene back to gameplay. After that, RunnerCamera's update
 * callback blends the intro camera into the main camera, then destroys this GameObject and passes
 * its animator and clips to the level for unloading. Animation events from the clips are routed
 * through the On...Event methods to triggers on other animators and to named particle effects.
 */
using UnityEngine;
using System.Linq;

public class SequenceAnimatorController : MonoBehaviour {
	/// <summary>
	/// None until the intro starts; First and Second mark which stage's model point the player is
	/// pinned to.
	/// </summary>
	public enum PlayAnimationState { None, First, Second }

	/// <summary>
	/// The prefab path is this prefix followed directly by the character name.
	/// </summary>
	const string CharacterPrefabPath = "IntroPrefabs/";
	public GameObject mainCamera;
	public string characterName;
	public Transform modelPoint;
	public Transform firstModelPoint;
	public GameObject introCamera;
	public GameObject firstIntroCamera;
	public Animator firstAnimator;
	public Animator secondAnimator;
	/// <summary>
	/// Used as the second stage's length.
	/// </summary>
	public float maxDuration;
	public float firstAnimationDuration;
	public bool playOnStart;
	public SensorController sensor;
	public Animator leftEnemy;
	public Animator rightEnemy;
	public Animator[] cars;
	public Animator lateCar;
	public GameObject[] enableTargets;
	public GameObject[] disableTargets;
	public GameObject gameGUI;
	public ParticleSystem[] fxs;
	public bool enableDebug;

	private GameObject currentCharacter;
	private GameObject currentCharacterPrefab;
	private Animator characterAnimator;
	/// <summary>
	/// Shared by two phases: it counts the stage durations down, then ExitAnimation resets it to 0
	/// and UpdateCameraCrossFade counts it up for the blend.
	/// </summary>
	private float timer;
	private bool animationPlaying;
	private bool enableCameraCrossFade;
	/// <summary>
	/// Captured in Start so the intro camera can be put back under its original parent when the
	/// blend ends.
	/// </summary>
	private Transform introCameraParent;
	private PlayAnimationState playAnimationState;
	/// <summary>
	/// Keyed by each particle system's GameObject name; Dictionary.Add throws if two entries in fxs
	/// share a name.
	/// </summary>
	private System.Collections.Generic.Dictionary<string, ParticleSystem> fxDictionary;
	/// <summary>
	/// The intro camera's pose and field of view at exit are the fixed start of the blend.
	/// </summary>
	private Vector3 crossFadePosition;
	private Quaternion crossFadeRotation;
	private float crossFadeFov;
	private UnityEngine.EventSystems.EventSystem eventSystem;

	// data
	int characteristicLevel = 1;

	[Range(55, 65)]
	public float mainCameraFov = 60f;
	public float cameraCrossFadeDuration = 1f;

    private void Start()
    {
        // This name is overridden below when external bag data is in use.
        characterName = PlayerController.Instance.customization.currentName;
        
        if (mainCamera == null)
        {
            mainCamera = GameObject.FindGameObjectWithTag("MainCamera");
        }

        if (eventSystem == null)
        {
            eventSystem = FindObjectOfType<UnityEngine.EventSystems.EventSystem>();
        }

        var gameGui = GameGUIInstance.Instance;
        // Only an unassigned gameGUI is filled from GameGUIInstance, and in that case
        // enableTargets is replaced as well.
        if (gameGUI == null && gameGui != null)
        {
            gameGUI = gameGui.uiCamera.gameObject;
            enableTargets = gameGui.startIntroEnabeTargets;
        }
        // The GUI and event system stay hidden until the first cross-fade frame turns them back
        // on.
        gameGUI.SetActive(false);
        eventSystem.gameObject.SetActive(false);

        // Change the model with data.
        if (GameData.Instance && GameData.Instance.UseExternalData)
        {
            characterName = BagManager.Instance.CurrentCharacterItem.AssetName;
            characteristicLevel = BagManager.Instance.CurrentMechaItem.StarLevel;
        }
        // Runs after the name is resolved, so the external data choice decides which prefab loads.
        ChangeCharacterModel();

        if (playOnStart)
        {
            LevelStateMachine.GetInstance().GameInitialized += PlayFirstAnimation;
        }
        else
        {
            sensor.TriggerEnter += TriggerEnter;
        }

        // Requires introCamera to have a parent, because the end of the blend writes to that
        // parent's transform.
        introCameraParent = introCamera.transform.parent;
        if (RunnerCamera.Instance)
        {
            RunnerCamera.Instance.OnCameraUpdated += UpdateCameraCrossFade;
        }

        PlayerController.Instance.OnPositionUpdate += UpdateModelCrossFade;

        fxDictionary = new System.Collections.Generic.Dictionary<string, ParticleSystem>();
        foreach (var item in fxs)
        {
            fxDictionary.Add(item.name, item);
        }

        // Input and skill updates stay off during the intro; ExitAnimation turns them back on,
        // except that input stays off on boss levels.
        GameInput.Instance.EnableInput = false;
        PlayerController.Instance.skillManager.StartUpdateSkill = false;
    }

	void LateUpdate() {
		UpdateAnimationTime();
	}

	/// <summary>
	/// For example, with firstAnimationDuration 3 and maxDuration 5, the first stage lasts 3 s and
	/// the second 5 s before exit. Without a secondAnimator, the exit follows the first stage
	/// directly. Once animationPlaying is false, the method returns early, so the player is no
	/// longer pinned.
	/// </summary>
	void UpdateAnimationTime() {
		if (!animationPlaying) {
			return;
		}

		timer -= Time.deltaTime;
		if (timer < 0) {
			if (playAnimationState == PlayAnimationState.First && secondAnimator != null) {
				timer = maxDuration;
				playAnimationState = PlayAnimationState.Second;
				PlaySecondAnimation();
			} else {
				timer = maxDuration;
				animationPlaying = false;
				ExitAnimation();
			}
		}
		// The player is held on the active stage's model point every frame.
		if (playAnimationState == PlayAnimationState.Second) {
            PlayerController.Instance.transform.position = modelPoint.position;
		} else if (playAnimationState == PlayAnimationState.First) {
            PlayerController.Instance.transform.position = firstModelPoint.position;
        }
	}

	private void TriggerEnter(Collider obj) {
		PlayFirstAnimation();
	}

	public void PlaySecondAnimation() {
		secondAnimator.gameObject.SetActive(true);
		mainCamera.SetActive(false);
		introCamera.SetActive(true);
		firstIntroCamera.SetActive(false);
		modelPoint.gameObject.SetActive(true);

		// The model instance moves from firstModelPoint to modelPoint, with its local transform
		// reset to sit exactly on the point.
		currentCharacter.transform.SetParent(modelPoint);
		currentCharacter.transform.localPosition = Vector3.zero;
		currentCharacter.transform.localScale = Vector3.one;
		currentCharacter.transform.localRotation = Quaternion.identity;

		secondAnimator.Play("Intro", 0);
		firstAnimator.gameObject.SetActive(false);
	}
	public void PlayFirstAnimation() {
		mainCamera.SetActive(false);
		introCamera.SetActive(false);
		firstIntroCamera.SetActive(true);
		firstModelPoint.gameObject.SetActive(true);
        PlayerController.Instance.OnSignal(IntroMessage.GameStartIntroStart);
        // The first stage's countdown uses its own duration, not maxDuration.
        timer = firstAnimationDuration;
		animationPlaying = true;

		foreach (var item in enableTargets) {
			item.SetActive(true);
		}
		foreach (var item in disableTargets) {
			item.SetActive(false);
		}

		gameGUI.SetActive(false);

		playAnimationState = PlayAnimationState.First;
		firstAnimator.Play("Intro", 0);
		// The second stage is kept hidden until PlaySecondAnimation shows it.
		if (secondAnimator) {
			secondAnimator.gameObject.SetActive(false);
		}
	}

	void ExitAnimation() {
        PlayerController.Instance.OnSignal(IntroMessage.GameStartIntroEnd);
        var locomotion = PlayerController.Instance.locomotion;
        // The player and the locomotion spline position are both set to modelPoint, so gameplay
        // resumes where the intro model ended.
        PlayerController.Instance.transform.position = modelPoint.transform.position;
        locomotion.SetPosition(locomotion.CurrentSpline, modelPoint.transform.position);
        animationPlaying = false;
		// These two loops reverse the activation done in PlayFirstAnimation.
		foreach (var item in enableTargets) {
			item.SetActive(false);
		}
		foreach (var item in disableTargets) {
			item.SetActive(true);
		}
		if (playOnStart) {
			LevelStateMachine.GetInstance().isIntroEnd = true;
		}

		// Arms the camera blend, which is driven from RunnerCamera's OnCameraUpdated callback and
		// not from LateUpdate.
		enableCameraCrossFade = true;
		timer = 0;
		crossFadePosition = introCamera.transform.position;
		crossFadeRotation = introCamera.transform.rotation;

		Camera cam = introCamera.GetComponent<Camera>();
		crossFadeFov = cam.fieldOfView;

        LevelManager levelManager = LevelManager.Instance;
		// On boss levels, input stays off and battle targets are disabled.
		if (levelManager && levelManager.levelType == LevelType.BossLevel) {
			GameInput.Instance.EnableInput = false;
			if (GameGUIInstance.Instance) {
				GameGUIInstance.Instance.SetEnableBattleTargets(false);
			}
		} else {
			GameInput.Instance.EnableInput = true;
		}

		if (MiniMapController.Instance && playOnStart) {
			MiniMapController.Instance.InitHintPointsDistance();
		}
		firstAnimator.enabled = false;

        PlayerController.Instance.skillManager.StartUpdateSkill = true;
    }

	/// <summary>
	/// While the blend runs, modelPoint follows the player on each position update.
	/// </summary>
	public void UpdateModelCrossFade() {
		if (!enableCameraCrossFade) {
			return;
		}
		float t = timer / cameraCrossFadeDuration;
		modelPoint.position = PlayerController.Instance.transform.position;
	}

	/// <summary>
	/// Uses unscaled time, so the blend proceeds whatever the time scale is. With
	/// cameraCrossFadeDuration 1, after 0.25 s t is 0.25 and the camera is a quarter of the way to
	/// the main camera. The last frame can push t past 1, and Slerp and Lerp clamp it.
	/// </summary>
	public void UpdateCameraCrossFade() {
		if (!enableCameraCrossFade) {
			return;
		}
		// Once the GUI is active in the hierarchy, this block is skipped, so the
		// start-animation-over event normally fires on the first blend frame.
		if (!gameGUI.activeInHierarchy) {
			gameGUI.SetActive(true);
			GlobleEvent.DisPatchStartAnimtionOver();
		}
		eventSystem.gameObject.SetActive(true);
		timer += Time.unscaledDeltaTime;
		float t = timer / cameraCrossFadeDuration;
		introCamera.transform.rotation = Quaternion.Slerp(crossFadeRotation, mainCamera.transform.rotation, t);
		introCamera.transform.position = Vector3.Slerp(crossFadePosition, mainCamera.transform.position, t);
		Camera cam = introCamera.GetComponent<Camera>();
		cam.fieldOfView = Mathf.Lerp(crossFadeFov, mainCameraFov, t);
		// Finishing swaps back to the main camera, re-parents the intro camera and restores its
		// field of view.
		if (timer > cameraCrossFadeDuration) {
			timer = 0;
			mainCamera.SetActive(true);
			introCamera.SetActive(false);
			introCamera.transform.parent = introCameraParent;
			introCameraParent.transform.position = crossFadePosition;
			introCameraParent.transform.rotation = crossFadeRotation;
			cam.fieldOfView = crossFadeFov;
			enableCameraCrossFade = false;
			modelPoint.gameObject.SetActive(false);
            PlayerController.Instance.EnableModel();
			enableCameraCrossFade = false;

			// The first child Animator and its current layer-0 clips are collected for unloading.
			// Destroy takes effect at the end of the frame, so the list is handed over after that
			// call.
			var unloadList = new System.Collections.Generic.List<Object>();
			var animator = GetComponentInChildren<Animator>();
			var clips = animator.GetCurrentAnimatorClipInfo(0);
			unloadList.Add(animator);
			foreach (var c in clips)
			{
				unloadList.Add(c.clip);
			}
			Destroy(gameObject);
			LevelStateMachine.GetInstance().StartUnloadAssets(unloadList);
		}
	}

	/// <summary>
	/// Removes the RunnerCamera and PlayerController subscriptions so neither calls back into a
	/// destroyed object.
	/// </summary>
	void OnDestroy() {
		GlobleEvent.DispatchShowWeaponBattle();
		if (RunnerCamera.Instance) {
			RunnerCamera.Instance.OnCameraUpdated -= UpdateCameraCrossFade;
		}
        if (PlayerController.Instance != null)
            PlayerController.Instance.OnPositionUpdate -= UpdateModelCrossFade;
	}

	/// <summary>
	/// The animation event's string is used as the trigger name; it is ignored when no character
	/// model was loaded.
	/// </summary>
	void OnCharacterAnimationEvent(string message) {
		if (characterAnimator == null) {
			return;
		}
		characterAnimator.SetTrigger(message);
	}

	void OnLeftEnemyAnimationEvent(string message) {
		leftEnemy.SetTrigger(message);
	}

	void OnRightEnemyAnimationEvent(string message) {
		rightEnemy.SetTrigger(message);
	}

	void OnLateCarAnimationEvent(string message) {
		lateCar.SetTrigger(message);
	}

	/// <summary>
	/// The message names a particle system from fxs; unknown names are ignored.
	/// </summary>
	void OnPlayFxEvent(string message) {
		ParticleSystem system = null;
		if (!fxDictionary.TryGetValue(message, out system)) {
			return;
		}
		ParticleSystemPlayHelper.PlayFx(system, true);
	}

	void OnCarAniamtionEvent(string message) {
		foreach (var item in cars) {
			item.SetTrigger(message);
		}
	}

    /// <summary>
    /// An empty name or a missing prefab leaves the current model untouched and logs only when
    /// enableDebug is set. Otherwise, any previous instance is destroyed and the new one is placed
    /// at firstModelPoint.
    /// </summary>
    private void ChangeCharacterModel() {
        if (string.IsNullOrEmpty(characterName)) {
            return;
        }
        var weaponPrefab = GetCharaterPrefab(characterName);
        if (weaponPrefab == null) {
            if (enableDebug) {
				Debug.LogErrorFormat("Can't find weapon prefab {0}", characterName);
			}
            return;
        }

        if (currentCharacter != null) {
            Destroy(currentCharacter);
            currentCharacter = null;
        }
        currentCharacterPrefab = weaponPrefab;
        var newModel = Instantiate(weaponPrefab) as GameObject;
		newModel.transform.SetParent(firstModelPoint);
		newModel.transform.localPosition = Vector3.zero;
        newModel.transform.localScale = Vector3.one;
        newModel.transform.localRotation = Quaternion.identity;
        characterAnimator = newModel.GetComponent<Animator>();
        currentCharacter = newModel;

		// characteristicLevel is 1 unless external data supplied a star level.
		var controller = currentCharacter.GetComponent<CharacteristicsController> ();
		if (controller) {
			controller.SetEnableCharacteristics (characteristicLevel);
		}
	}

	/// <summary>
	/// For example, a name "Hero" loads "IntroPrefabs/Hero"; it returns null when nothing is found
	/// at that path.
	/// </summary>
	GameObject GetCharaterPrefab(string name) {
		GameObject reuslt = Resources.Load<GameObject>(string.Format("{0}{1}", CharacterPrefabPath, name));
		return reuslt;
	}

}
