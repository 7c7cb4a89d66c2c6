/*
 * Shows a back-button ad on roughly half of clicks, decided by a uniform random draw below 0.5.
 */
using UnityEngine;
using UnityEngine.UI;
using Gravity.IxvoVia;

public class BackButtonAdsController: MonoBehaviour {

    public void OnClickButton()
    {
        float i = Random.Range(0f, 1f);
        if (i < 0.5f)
        {
            AdvertisementViewModel.ViewAd(AdCategory.BackButton);
        }

    }
}
