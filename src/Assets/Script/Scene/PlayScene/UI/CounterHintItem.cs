/*
 * Shows one prompt arrow by swapping its button sprite to the background entry indexed by the hint
 * state's value, so background needs one sprite per state.
 */
using UnityEngine;
using UnityEngine.UI;

public class CounterHintItem : MonoBehaviour
{
    public Sprite[] background;
    public Image button;
    public Transform rotationItem;
    public void SetState(CounterHintController.HintState state)
    {
        int index = (int)state;

        Sprite sprite = background[index];
        button.sprite = sprite;
    }


}
