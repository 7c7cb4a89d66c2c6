/*
 * Drives the effects attached to a game element by how far ahead of the player it sits along z. A
 * coroutine started in OnEnable polls every checkInterval seconds and, in plain mode, toggles the
 * group of fx nodes. With useParticlePool, it also asks GameElementController to register the
 * prefab once the element comes into range, then stops that instance after the player has passed
 * it by more than viewDistance. gfxEnabled records the group's last state, so nodes are only
 * touched when it changes.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// A manager that enable fx nodes or play fx prefab when character is in view range
[DisallowMultipleComponent]
public class GfxController : MonoBehaviour, IParticleUser {
    /// Flag to enable view distance check
    private bool gfxEnabled;

    private List<GameObject> pendingList;

    public bool useParticlePool;

	public bool poolWillGrow;

    public GameObject prefab;

    public Transform fxParent;

    /// View range, farther elements would be frozen
    public float viewDistance = 50f;

    /// Scheduled check interval
    public float checkInterval = 1;

    /// A bunch of fx node that is enabled when character is in view range
    public GameObject[] group;

    public Animator[] animatorGroup;

	public string audioName;

    private bool fxCreated;
    internal GameObject fxInstance; 

    public bool overrideDistance;

    /// <summary>
    /// Strips empty entries from group, so later loops over it need no null checks; pendingList
    /// only serves as scratch storage here.
    /// </summary>
    void Awake() {
        pendingList = new List<GameObject>();
        foreach (var node in group) {
            if (node)
                pendingList.Add(node);
        }
        group = pendingList.ToArray();
        pendingList.Clear();
    }

    /// <summary>
    /// Resets per-enable state. Setting gfxEnabled to true first makes EnableGroup(false) really
    /// switch every node off, so nodes stay hidden until the first range check.
    /// </summary>
    void OnEnable() {
        fxCreated = false;
        gfxEnabled = true;
        fxInstance = null;
        EnableGroup(false);
        StartCoroutine(ScheduledUpdate());
    }

    /// Flag to enable log message
    public static bool enableDebug = false;

    private IEnumerator ScheduledUpdate() {
        while (true) {
            yield return new WaitForSeconds(checkInterval);
            if (!useParticlePool) {
                CheckFxDistance();
            } else {
                CheckNeedFx();
                // With pooling, the group is only range-checked when it has nodes.
                if (group.Length > 0) {
                    CheckFxDistance();
                }
            }
        }
    }

    /// Check if monster in view range, which will request fx creation
    private void CheckNeedFx() {
        if (PlayerController.Instance != null && !fxCreated) {
            // Positive when the element is ahead of the player. Registration happens once, for 0 <
            // distance < viewDistance. Example: a viewDistance of 50 and a gap of 30 registers the
            // prefab.
            float distance = this.transform.position.z - PlayerController.Instance.transform.position.z;
            if (distance < viewDistance && distance > 0) {
                GameElementController gec = GameElementController.Instance;
                gec.RegisterParticle(prefab, this, overrideDistance, viewDistance);
                fxCreated = true;
            }
        } else if (PlayerController.Instance != null && fxCreated) {
            float distance = this.transform.position.z - PlayerController.Instance.transform.position.z;
            // Stops the instance only after the player is more than viewDistance past the element,
            // and only if the instance is still active and parented under fxParent.
            if (distance < -this.viewDistance) {
                if (fxInstance == null || GameElementController.Instance == null)
                    return;
                if (!useParticlePool)
                    return;
                if (!fxInstance.activeSelf || fxInstance.transform.parent != fxParent)
                    return;
                GameElementController.Instance.StopParticle(fxInstance);
                fxInstance = null;
            }
        }
    }

    /// Check if monster in view range
    private void CheckFxDistance() {
        if (PlayerController.Instance != null) {
            float distance = this.transform.position.z - PlayerController.Instance.transform.position.z;
            // Nodes are shown only while 0 <= distance <= viewDistance; they are hidden behind the
            // player or beyond range.
            if (distance > viewDistance || distance < 0) {
                EnableGroup(false);
                return;
            }
            else {
                EnableGroup(true);
            }
        }
    }

    private void EnableGroup(bool enabled) {
        if (enabled && !gfxEnabled) {
            if (enableDebug)
                Debug.Log("Enabled GFX");
            foreach (var go in group) {
                EnableGFX(go, enabled);
            }
        }

        if (!enabled && gfxEnabled) {
            if (enableDebug)
                Debug.Log("Disable GFX");
            foreach (var go in group) {
                EnableGFX(go, false);
            }
        }

        gfxEnabled = enabled;
    }

    private void EnableAnimator(Animator animator, bool enabled) {
        animator.enabled = enabled;
    }

    private void EnableGFX(GameObject gfx, bool enabled) {
        if (enabled) {
            var ps = gfx.GetComponent<ParticleSystem>();
            if (ps != null) {
                ps.Play();
            }
            gfx.gameObject.SetActive(true);
        } else {
            var ps = gfx.GetComponent<ParticleSystem>();
            if (ps != null) {
                ps.Stop();
                // Clear removes particles already emitted, so a node that is activated again does
                // not show old ones.
                ps.Clear();
            }
            gfx.SetActive(false);
        }

    }

    /// Callback when character destroy
    public void RecycleParticle() {
        // Returns the instance, if any, and forgets it, so a second call does nothing.
        if (fxInstance) {
            GameElementController.Instance.StopParticle(fxInstance);
            fxInstance = null;
        }
    }
}
