/*
 * Sends Kill to objects that enter the trigger and pass the tag filters.
 */
using UnityEngine;

public class KillZone : MonoBehaviour
{
    public bool enableDebug = false;

    [Tag]
    public string[] targetTag;

    [Tag]
    public string[] ignoreTag= { "Respawn" };

    void OnTriggerEnter(Collider other)
    {
        // An empty targetTag accepts any object; ignoreTag, Respawn by default, is checked after
        // it and overrides it.
        if (targetTag.Length > 0 && !Tag.CheckTag(other, targetTag))
        {
            return;
        }

        if (ignoreTag.Length > 0 && Tag.CheckTag(other, ignoreTag))
        {
            return;
        }
        if(enableDebug)
            Debug.Log("KillZone collide with " + other.name, other.gameObject);


        // The message goes to the rigidbody's object when there is one; DontRequireReceiver avoids
        // errors on objects without a Kill method.
        if (other.attachedRigidbody != null)
        {
            other.attachedRigidbody.SendMessage("Kill", SendMessageOptions.DontRequireReceiver);//使用刚体脚本路径所在
        }
        else
        {
            other.SendMessage("Kill", SendMessageOptions.DontRequireReceiver);
        }
    }
}
