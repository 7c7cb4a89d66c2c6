/*
 * Drops the sprite reference of this object's Image when it is destroyed.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIClear : MonoBehaviour {

    void OnDestroy()
    {
        Image image = gameObject.GetComponent<Image>();
        if (image != null)
        {
            image.sprite = null;
        }
    }

}
