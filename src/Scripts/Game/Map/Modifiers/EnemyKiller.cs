/*
 * A trigger zone that stays inert until a Player-tagged collider enters it. From then on it sends
 * Kill to every Enemy-tagged collider that enters.
 */
using UnityEngine;

/// <summary>
/// 放置在一定区域内自动隔离敌人
/// </summary>
public class EnemyKiller : MonoBehaviour
{
    public bool enableDebug;

    /// <summary>
    /// Never reset, so the zone stays armed once triggered.
    /// </summary>
    bool actived;
    
    private void OnTriggerEnter( Collider other )
    {
        if( !actived && other.CompareTag("Player") )
        {
            actived = true;
        }

        if (!actived)
        {
            return;
        }

        //防止敌人飞至边境
        if( !other.CompareTag("Enemy" ) )
        {
            return;
        }

        if( enableDebug )
        {
            Debug.Log("KillZone collide with " + other.name, other.gameObject );
        }

        if(other.attachedRigidbody != null )
        {
            // Kill goes to the rigidbody's object when there is one, otherwise to the collider's
            // own object.
            other.attachedRigidbody.SendMessage("Kill" , SendMessageOptions.DontRequireReceiver );
        }
        else
        {
            other.SendMessage("Kill", SendMessageOptions.DontRequireReceiver );
        }
    }
}
