/*
 * Acts as one enemy that, when damaged, breaks into child IEnemyGroup pieces flung along the
 * player's facing. Start collects the pieces, zeroes their gravity and sets them up so they hang
 * in place. Damage disables the attack box, enables time scaling and launches each piece with a
 * random lane and random forward and upward speeds, then restores gravity. The group never reports
 * dead.
 */
using System.Collections.Generic;
using UnityEngine;

public class EnemyGroup : MonoBehaviour, IEnemy, IDamageable
{
    /// <summary>
    /// Sampled per piece: upSpeedRange gives the y speed, and forwardSpeedRange gives the speed
    /// along the player's forward.
    /// </summary>
    public Vector2 upSpeedRange;
    public Vector2 forwardSpeedRange;
    public int laneWidth;
    public AttackBox attackBox;

    [SerializeField] [Header("EnemyConfig")]
    private float score;

    [SerializeField]
    private float hp;

    private float damagePoint;

    private bool isPreparingAttack;

    private List<IEnemyGroup> groupList;

    public float gravitySpeed = -11f;

    /// <summary>
    /// Must be set, in the inspector or through TimeController, before the first Damage.
    /// </summary>
    [SerializeField]
    private TimeScaleController timeController;

    private Transform cacheTransform;

    public bool IsPreparingAttack
    {
        get { return isPreparingAttack; }
    }

    public TimeScaleController TimeController
    {
        set { timeController = value; }
    }

    void Start()
    {
        var enemyGroupArray = gameObject.GetComponentsInChildren<IEnemyGroup>();
        groupList = new List<IEnemyGroup>(enemyGroupArray);
        foreach (var group in enemyGroupArray)
        {
            group.ResetGravitySpeed(0f);
            group.SetupGroupItem();
        }

        cacheTransform = transform;
    }

    private void GroupDeployed()
    {
        timeController.EnableTimeScale(true);
        var playerForward = PlayerController.Instance.transform.forward;
        foreach (IEnemyGroup group in groupList)
        {
            var forwardSpeed = UnityEngine.Random.Range(forwardSpeedRange.x, forwardSpeedRange.y);
            Vector3 position = Vector3.zero;
            // If the player faces along z (forward x near 0), the lane is picked on x; if along x,
            // it is picked on z. Any other heading leaves the position at zero.
            if (Mathf.Approximately(playerForward.x, 0f))
            {
                var center = Mathf.RoundToInt(GameData.centerPosition.x);
                // The integer Random.Range excludes its max, hence the +1: centre 0 with laneWidth
                // 1 picks -1, 0 or 1.
                center = Random.Range(center - laneWidth, center + laneWidth + 1);
                position.x = center;
            }
            else if (Mathf.Approximately(playerForward.z, 0f))
            {
                var center = Mathf.RoundToInt(GameData.centerPosition.z);
                center = Random.Range(center - laneWidth, center + laneWidth + 1);
                position.z = center;
            }

            var force = playerForward * forwardSpeed;
            force.y = Random.Range(upSpeedRange.x, upSpeedRange.y);
            group.GroupDeployed(position, force);
            // Gravity is restored only after the launch force has been given.
            group.ResetGravitySpeed(gravitySpeed);
        }
    }

    #region IEnemy

    public float HP
    {
        get { return hp; }
        set
        {
            if (hp == value)
            {
                return;
            }

            hp = value;
        }
    }

    public float Score
    {
        get { return score; }
        set
        {
            if (score == value)
            {
                return;
            }

            score = value;
        }
    }

    public bool IsDead
    {
        get { return false; }
    }

    #endregion

    public AttackBox CurrentAttackBox
    {
        get { return attackBox; }
    }

    public void UpdateSlideTask()
    {
    }

    public void Init(InitConfig config)
    {
    }

    #region IDamageable

    public bool Damage(DamageArgs args)
    {
        attackBox.SetEnable(false);
        GroupDeployed();
        return true;
    }

    #endregion
    public float FeverEnergy { get { return 0f; } set { } }

    public float Exp { get { return 0f; } set { } }

    /// <summary>
    /// Reads the transform cached in Start, so it is only valid after Start has run.
    /// </summary>
    public Vector3 CurrentPosition { get { return cacheTransform.position; } }
}
