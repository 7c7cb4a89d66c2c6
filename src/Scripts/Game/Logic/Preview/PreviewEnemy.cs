using UnityEngine;


public class PreviewEnemy : MonoBehaviour, IDamageable
{

    public EnemyInfoItem enemyInfo;
    internal float maxHP;
    internal GameObject hurtFx;
    internal Vector3 deadFxOffset;
    internal GameObject enemyDeadFx;
    internal float currentEnemyHP = 0;

    private void OnEnable()
    {
        currentEnemyHP = maxHP;
        enemyInfo.gameObject.SetActive( true );
    }

    public bool Damage(DamageArgs args)
    {
        if ( !enemyInfo.gameObject.activeInHierarchy )
        {
            enemyInfo.gameObject.SetActive(false);
        }
        currentEnemyHP--;
        // The fill is the share of health left. With maxHP 3, the second hit leaves 1 and a fill
        // of about 0.33.
        enemyInfo.FillAmount = Mathf.Clamp01(currentEnemyHP / maxHP);
        ParticlePool.Instance.SkillPreviewCreateFx( hurtFx, transform.position + new Vector3(0,1,0), Quaternion.identity);
        // Plays the hurt state on animator layer 3.
        GetComponent<Animator>().Play("EnemyHurt" , 3);
        
        if( currentEnemyHP <= 0 )
        {
            ParticlePool.Instance.SkillPreviewCreateFx(enemyDeadFx, transform.position + deadFxOffset, Quaternion.identity );
            gameObject.SetActive( false );
        }

        return true;
    }
}
