/*
 * Plays the chosen sound at a random pitch each time the Button on this object is clicked, if the
 * GameAudioManager instance exists.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
public class UIButtonListener : MonoBehaviour {

    private Button source;
    public AudioName audioName;


    void Awake()
    {
        source = GetComponent<Button>();
        if (source != null)
        {
            source.onClick.AddListener(HandlerClick);
        }
    }

    void HandlerClick()
    {
        if (GameAudioManager.GetInstance() != null)
        {
            GameAudioManager.GetInstance().RandomPitchPlayAudio(audioName);
        }
    }
}
