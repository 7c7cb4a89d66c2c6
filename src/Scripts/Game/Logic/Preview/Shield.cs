/*
 * A damageable shield with its own health. A player special-skill hit breaks it at once and
 * returns false. Other hits subtract their damage and refresh both this health bar and the
 * owner's. The first drop to zero spawns a broken effect and stops the shield particles. Init must
 * set maximum health before any damage.
 */
using UnityEngine;

public class Shield : MonoBehaviour
{

    public float hp;
    public EnemyInfoItem enemyInfo;
    public AttackEnemy owner;
    public ParticleSystem shieldFx;
    public GameObject brokenFx;
    public Vector3 brokenFxOffset;

    /// <summary>
    /// Makes the broken effect play only once until Init resets it.
    /// </summary>
    private bool shildBroken;
    private float maxHp;

    public void Init( float hpConfig )
    {
        maxHp = hpConfig;
        hp = hpConfig;
        shildBroken = false;
        ParticleSystemPlayHelper.PlayFx( shieldFx , true );
        // Starts with the health bar hidden.
        UpdateInfoDisplay( false );
    }

    public bool Damage(DamageArgs args)
    {
        if ( args.attackType == GenericAttackType.PlayerSpecialSkill )
        {
            hp = 0;
            UpdateInfoDisplay( false );
            if( !shildBroken )
            {
                shildBroken = true;
                OnShieldBroken();
            }
            return false;
        }
        // Once the shield is depleted, later hits return false and leave health unchanged.
        if( hp <= 0 )
        {
            return false;
        }
        hp -= args.damagePoint;
        if( !shildBroken && hp <= 0 )
        {
            UpdateInfoDisplay(false);
            shildBroken = true;
            OnShieldBroken();
        }
        else
        {
            // The bar is shown only while health remains after a normal hit.
            UpdateInfoDisplay( true );
        }

        if( owner )
        {
            owner.UpdateInfoDisplay( true );
        }
        return true;
    }

    private void OnShieldBroken()
    {
        ParticlePool.Instance.CreateFx(brokenFx, shieldFx.transform.position + brokenFxOffset , Quaternion.identity);
        ParticleSystemPlayHelper.PlayFx( shieldFx , false );
    }

    private void UpdateInfoDisplay( bool enableFill )
    {
        if( enemyInfo == null )
        {
            return;
        }

        if( hp > 0 )
        {
            // For example, hp 37.5 of 50 shows 38 with a fill of 0.75.
            enemyInfo.HP = Mathf.RoundToInt( hp );
            enemyInfo.FillAmount = Mathf.Clamp01( hp / maxHp );
            enemyInfo.gameObject.SetActive( enableFill );
            if ( enableFill )
            {
                enemyInfo.SetScale();
            }
        }
        else
        {
            enemyInfo.gameObject.SetActive(false);
        }
    }
}
