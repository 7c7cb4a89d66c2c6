/*
 * Moves a camera rig after a target in LateUpdate: position eases toward the target on separate
 * horizontal and vertical rates, and rotation eases toward a level look along the target's
 * forward. A static instance is set in Awake, cleared in OnDisable, and found in the scene if it
 * is missing. Start can find the Player-tagged object and snap to it. Following pauses while the
 * target reports either of two named states, and OnCameraUpdated fires after each follow step.
 */
using System;
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.EventSystems;

public class RunnerCamera : MonoBehaviour {
  public bool autoTargetPlayer;
  public bool autoSnap;
  public float horizontalMoveSpeed = 1f;
  public float verticalMoveSpeed = 1f;
  public float turnSpeed = 1f;
  public float rollSpeed = 0.2f;
  public float smoothTurnTime = 0.2f;
  public Transform target;
  public Action OnCameraUpdated;
  Transform cameraNode;
  Transform pivotNode;

  /// <summary>
  /// Scales turnSpeed in FollowTarget; SmoothDamp eases it back toward 1 over smoothTurnTime.
  /// </summary>
  float currentTurnAmount = 1f;

  Rigidbody targetRigidbody;

  ICameraTarget targetComponent;

  float turnSpeedVelocityChange = 0f;

  /// <summary>
  /// Up vector for the look rotation; SnapToTarget sets it to the target's up, then FollowTarget
  /// slerps it toward world up, or pins it there when rollSpeed is 0 or less.
  /// </summary>
  Vector3 rollUp = Vector3.up;

  static RunnerCamera instance;
  public static RunnerCamera Instance {
    get {
      // Unity's bool check is false for destroyed objects, so a destroyed instance is replaced by
      // a scene search.
      if (!instance) {
        instance = FindObjectOfType<RunnerCamera>();
      }
      return instance;
    }
  }

  void Awake() {
    cameraNode = GetComponentInChildren<Camera>().transform;
    pivotNode = cameraNode.parent;
    instance = this;
  }

  void OnDisable() {
    instance = null;
  }

  void Start() {
    if (autoTargetPlayer) {
      FindAndTargetPlayer();
    }

    if (autoSnap) {
      SnapToTarget();
    }
  }


  void LateUpdate() {
    FollowTarget();
    if (OnCameraUpdated != null)
      OnCameraUpdated();
  }


  public void SnapToTarget() {
    if (target == null) {
      return;
    }
    Vector3 targetForward = target.forward;
    Vector3 targetUp = target.up;
    // Clears the SmoothDamp velocity and turn amount so no easing carries over past the snap.
    turnSpeedVelocityChange = 0f;
    currentTurnAmount = 1f;
    transform.position = target.position;
    rollUp = rollSpeed > 0 ? targetUp : Vector3.up;
    transform.rotation = Quaternion.LookRotation(targetForward, rollUp);
  }

  void FollowTarget() {
    if (target != null && targetComponent == null) {
      targetComponent = target.GetComponent<ICameraTarget>();
    }
    if (target == null || targetComponent == null || targetComponent.TargetState == "CounterDeadState" || targetComponent.TargetState == "WaittingReviveState") {
      return;
    }

    Vector3 forward = targetComponent.TargetForward;
    Vector3 up = Vector3.up;
    
    currentTurnAmount = Mathf.SmoothDamp(currentTurnAmount, 1f, ref turnSpeedVelocityChange, smoothTurnTime);

    var targetPos = targetComponent.TargetPosition;
    // Each frame closes a deltaTime times speed share of the gap, e.g. speed 1 at 60 fps closes
    // about 1/60; y is then redone at its own rate.
    Vector3 newPos = Vector3.Lerp(transform.position, targetPos, Time.deltaTime * horizontalMoveSpeed);
    newPos.y = Mathf.Lerp(transform.position.y, targetPos.y, Time.deltaTime * verticalMoveSpeed);
    transform.position = newPos;
    
    // Dropping y keeps the camera level; a vertical or zero forward would leave a zero vector for
    // LookRotation, so the current forward is kept instead.
    forward.y = 0;
    if (forward.sqrMagnitude < float.Epsilon) {
      forward = transform.forward;
    }
    Quaternion targetRot = Quaternion.LookRotation(forward, rollUp);

    rollUp = rollSpeed > 0 ? Vector3.Slerp(rollUp, up, rollSpeed * Time.deltaTime) : Vector3.up;
    transform.rotation = Quaternion.Lerp(transform.rotation, targetRot, turnSpeed * currentTurnAmount * Time.deltaTime);
  }

  public void FindAndTargetPlayer() {
    var targetObj = GameObject.FindGameObjectWithTag("Player");
    if (targetObj != null) {
      SetTarget(targetObj.transform);
    }
  }
  public void SetTarget(Transform newTarget) {
    target = newTarget;
    // newTarget must not be null, since it is dereferenced here.
    targetRigidbody = target.GetComponent<Rigidbody>();
    targetComponent = target.GetComponent<ICameraTarget>();
  }
}
