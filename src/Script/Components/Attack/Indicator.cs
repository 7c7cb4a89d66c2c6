/*
 * Holds a target object with its interface views and per-target flags. CheckTargetValid accepts it
 * only when a slicable target exists, reports itself valid, and any moveable part is not moving.
 */
using UnityEngine;

public class Indicator {

    public GameObject obj;

    public ISlicableTarget slicableTarget;
    public IEnemy enemy;
    public IDamageable damageable;
    public IMoveable moveable;

    public bool isFlyingEnemy;

    public float recalculatedScaleY;
    public float playerStartY;

    internal bool mustPerfect;

    internal bool markAsForward;

    public bool markedAsJumpEnemy;

    public bool CheckTargetValid() {
        if (slicableTarget == null) {
            return false;
        }

        if (!slicableTarget.IsValidTarget) {
            return false;
        }

        if (moveable != null && moveable.IsMoving) {
            return false;
        }

        return true;
    }

    public JumpAttackType jumpAttackType;
}
