/*
 * Binds FillAmount to a source path in the data context and maps it linearly into angleRange as a
 * Z rotation of pivot; with a range of (0, 360) and a fill of 0.25, the pivot turns to 90 degrees.
 * The particle effect restarts each time the object is enabled.
 */
using UnityEngine;
using Gravity.DataBinding;

public class FxCircleRotateBinder : MonoBehaviour
{
    public string sourcePath;
    public RectTransform pivot;
    public ParticleSystem fx;
    public Vector2 angleRange;

    private IBinding binding;
    private IDataContext dataContext;

    private float fillAmount;

    public float FillAmount
    {
        get { return fillAmount; }
        set
        {
            // An equal value leaves the rotation untouched.
            if (fillAmount == value)
                return;

            fillAmount = value;

            float angle = Mathf.Lerp(angleRange.x, angleRange.y, fillAmount);
            pivot.localRotation = Quaternion.Euler(0, 0, angle);
        }
    }

    void Start()
    {
        binding = new Binding(sourcePath, this, "FillAmount");
        // The data context is looked up from this transform; without one, an error is logged and
        // the binding is never added.
        dataContext = BindingUtility.FindDataContext(transform);

        if (dataContext == null)
        {
            Debug.LogError("Failed to find data context");
            return;
        }

        dataContext.AddBinding(binding);
    }

    private void OnEnable()
    {
        if (fx)
        {
            fx.Clear();
            fx.Play();
        }
    }

    private void OnDestroy()
    {
        if (dataContext != null)
            dataContext.RemoveBinding(binding);
    }
}
