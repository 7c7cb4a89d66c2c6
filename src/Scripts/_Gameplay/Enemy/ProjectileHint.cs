using UnityEngine;

/// <summary>The "tap it" hint under the boss's big shot, hidden until the shot is fired and once it is sent back.</summary>
public class ProjectileHint : MonoBehaviour
{
    public void SetEnableHint(bool enable)
    {
        gameObject.SetActive(enable);
    }
}
