/*
 * On the first main menu start recorded in the game state, shows a back-button ad unless the
 * tutorial is active. While the component is enabled, it counts down adsPopSpan seconds and then
 * requests a MainMenuWait video ad. A reply for that ad category restarts the countdown.
 */
using Gravity.IxvoVia;
using UnityEngine;

public class MainMenuAdsController : MonoBehaviour
{
    public float adsPopSpan = 30f;

    float timer;
    bool enableTimer;

    // Start is called before the first frame update
    void Start()
    {
        ClientService.Instance.ReplyViewAdEvent += Instance_ReplyViewAdEvent;

        // The mainMenuAdsViewed flag limits the opening ad to once; the tutorial path sets the
        // flag without showing an ad.
        if (GameStateManager.Instance.mainMenuAdsViewed)
            return;

        if(TutorialGuideManagerIxvoVia.Instance.CheckTutorialEnabled())
        {
            GameStateManager.Instance.mainMenuAdsViewed = true;
            return;
        }

        AdvertisementViewModel.ViewAd(AdCategory.BackButton);
        GameStateManager.Instance.mainMenuAdsViewed = true;
    }

    private void Instance_ReplyViewAdEvent(ViewAdResult arg1, ViewAdReplyMessage arg2)
    {
        if (arg2 == null)
            return;

        if (arg2.Category != AdCategory.MainMenuWait)
            return;

        // The timer was already reset to adsPopSpan when it fired, so this restarts a full wait.
        enableTimer = true;
    }

    private void OnDestroy()
    {
        ClientService.Instance.ReplyViewAdEvent -= Instance_ReplyViewAdEvent;
    }

    private void OnEnable()
    {
        // Enabling the component restarts the full wait, 30 seconds by default.
        timer = adsPopSpan;
        enableTimer = true;
    }

    // Update is called once per frame
    void Update()
    {
        if (!enableTimer)
            return;

        timer -= Time.deltaTime;
        if (timer < 0)
        {
            // If video ads are unavailable, no ad is shown, and the timer still stops until a
            // reply arrives or the component is re-enabled.
            if (AdvertisementViewModel.Instance.EnableVideoAD)
            {
                AdvertisementViewModel.ViewAd(AdCategory.MainMenuWait);
            }

            enableTimer = false;
            timer = adsPopSpan;
        }
    }
}
