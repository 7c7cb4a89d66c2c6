/*
 * Moves the banner container's anchored position down by bannerHeight when a banner is presented
 * and back to zero when it stops.
 */
using UnityEngine;

public class BannerAdsController : MonoBehaviour
{
    public float bannerHeight;
    public RectTransform bannerContainer;

    private void Start()
    {
    }

    private void OnDestroy()
    {
    }

    private void OnBannerStop()
    {
        bannerContainer.anchoredPosition = Vector3.zero;
    }
    
    private void OnBannerPresented()
    {
        var offset = Vector3.zero;
        offset.y = -bannerHeight;
        bannerContainer.anchoredPosition = offset;
    }

}
