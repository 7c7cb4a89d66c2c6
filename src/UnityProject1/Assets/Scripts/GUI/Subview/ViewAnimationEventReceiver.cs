/*
 * Plays particle effects named by animation events at the screen spot of a UI anchor.
 */
#region

using System;
using Gravity.IxvoVia;
using UnityEngine;
#endregion

/// <summary>
/// 特效
/// </summary>
[RequireComponent(typeof(RectTransform))]
public class ViewAnimationEventReceiver : MonoBehaviour
{
    [Serializable]
    public class ParticleSystemEventConfig
    {
        public string eventName;
        public ParticleSystem fx;
        public RectTransform fxAnchor;
    }

    public ParticleSystemEventConfig[] fxConfig;

    /// <summary>
    /// Reached by name from animation events. Every config whose eventName matches plays, so
    /// duplicates all fire. The anchor is projected through the UI camera, unprojected through the
    /// trail camera, and placed at that camera's z plus 10.
    /// </summary>
    private void PlayFx(string eventName)
    {
        for (int i = 0; i < fxConfig.Length; i++)
        {
            ParticleSystemEventConfig element = fxConfig[i];
            if (element.eventName == eventName)
            {
                Camera camera = GameElementSplineMove.Instance.trailCamera;
                Vector3 screenPosition = GameGUIInstance.Instance.uiCamera.WorldToScreenPoint(element.fxAnchor.position);
                screenPosition.z = 0;
                Vector3 worldPosition = camera.ScreenToWorldPoint(screenPosition);
                worldPosition.z = camera.transform.position.z + 10;
                element.fx.transform.position = worldPosition;
                element.fx.gameObject.SetActive(true);
                element.fx.Play();
            }
        }
    }
}
