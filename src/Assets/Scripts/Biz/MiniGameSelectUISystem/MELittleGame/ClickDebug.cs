/*
 * A Unity component that receives pointer clicks from the event system and keeps references to a
 * PokerController owner and a sender object.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;

public class ClickDebug : MonoBehaviour, IPointerClickHandler
{
    public PokerController owner;
    public GameObject sender;

    public ClickDebug()
    {

    }

    public void OnPointerClick(PointerEventData eventData)
    {
        
    }
}
