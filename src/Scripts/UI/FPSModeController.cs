/*
 * Drives a touch aiming mode. Taps inside a viewport rectangle move a UI cursor and raise
 * ClickEvent, once on the first frame of input and again each time the attack timer ends while
 * input continues. OnTap records input during a frame, and LateUpdate compares it with the
 * previous frame to show or hide the cursor before clearing it. Input must therefore arrive every
 * frame to stay active. Property setters go through SetProperty, and the object registers as the
 * binding source "FPSModeController".
 */
using Gravity.DataBinding;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class FPSModeController : BindableMonoBehaviour
{
    public Camera uiCamera;
    public float uiPlaneDistance = 100;
    public Camera fpsModeCamera;
    /// <summary>
    /// Viewport bounds packed as x = min x, y = max x, z = min y, w = max y. For example, (0.2,
    /// 0.8, 0, 1) accepts only the middle 60% horizontally.
    /// </summary>
    public Vector4 validInputArea;
    public LayerMask targetLayer;
    public float shootMaxDistance;
    public DamageArgs args;
    public float attackFrenqucy;

    private float timeRemain;
    private float timeRemainRatio;
    public float maxDuration = 30;
    private bool enableCursor;
    private RectTransform leftShootPoint;
    private RectTransform rightShootPoint;
    private RectTransform cursor;
    private Vector3 screenPosition;
    private Timer attackTimer;
    private bool lastInputValid;
    private bool currentInputValid;
    private BooleanEvent clickEvent = new BooleanEvent();
    private static FPSModeController instance;

    public BooleanEvent ClickEvent { get { return clickEvent; } set { this.SetProperty( ref clickEvent , value ); } }
    public bool EnableCursor { get { return enableCursor; } set { this.SetProperty( ref enableCursor , value ); } }
    public RectTransform Cursor { get { return cursor; } set { this.SetProperty( ref cursor, value ); } }
    public float TimeRemainRatio { get { return timeRemainRatio; } set { this.SetProperty(ref timeRemainRatio, value); } }
    public RectTransform LeftShootPoint { get { return leftShootPoint; } set { this.SetProperty( ref leftShootPoint , value ); } }
    public RectTransform RightShootPoint { get { return rightShootPoint; } set { this.SetProperty( ref rightShootPoint , value ); } }

    public static FPSModeController Instance
    {
        get
        {
            // Unity's null check also catches a destroyed instance. OnDisable clears the field so
            // the next lookup searches the scene again.
            if ( !instance )
            {
                instance = FindObjectOfType<FPSModeController>();
            }
            return instance;
        }
    }

    private void Awake()
    {
        instance = this;
        // The timer is built once here, so later changes to attackFrenqucy do not affect it.
        attackTimer = new Timer( attackFrenqucy , false );
        GameInput.Instance.touchInput.OnTap += OnTap;
        BindingManager.Instance.AddSource( this , "FPSModeController" );

        // Replaces any inspector value with the shared UI camera.
        uiCamera = GameGUIInstance.Instance.uiCamera;
    }

    private void OnDestroy()
    {
        if ( GameInput.Instance != null )
        {
            GameInput.Instance.touchInput.OnTap -= OnTap;
        }
        BindingManager.Instance.RemoveSource( this );
    }

    private void OnDisable()
    {
        instance = null;
    }

    private void LateUpdate()
    {
        // Input stopped this frame, so the cursor is hidden.
        if ( lastInputValid && !currentInputValid )
        {
            EnableCursor = false;
        }
        else if( !lastInputValid && currentInputValid )
        {
            EnableCursor = true;
            attackTimer.Reset();
            TargetCheck(screenPosition);
        }
        else if( lastInputValid && currentInputValid )
        {
            UpdateAttackTimer();
        }
        lastInputValid = currentInputValid;
        // Cleared so the next frame counts as released unless OnTap reports input again.
        currentInputValid = false;
    }

    private void OnTap( Vector3 position )
    {
        // The check works in viewport units (0 to 1), so the area does not depend on screen
        // resolution.
        Vector3 viewportPosition = fpsModeCamera.ScreenToViewportPoint( position );
        if ( !CheckInputValid( viewportPosition ) )
        {
            currentInputValid = false;
            return;
        }
        currentInputValid = true;
        UpdateCursor( position );
        screenPosition = position;
    }

    /// <summary>
    /// The screen position is not used here; this only raises ClickEvent with true.
    /// </summary>
    private void TargetCheck( Vector3 screenPosition )
    {
        ClickEvent.Invoke(true);
    }

    private void UpdateAttackTimer()
    {
        attackTimer.Update();
        if ( attackTimer.IsEnd )
        {
            attackTimer.Reset();
            TargetCheck(screenPosition);
        }
    }

    private void UpdateCursor( Vector3 screenPosition )
    {
        Vector3 position3 = uiCamera.ScreenToWorldPoint( screenPosition );
        // After the conversion, depth is forced to uiPlaneDistance so the cursor sits on the UI
        // plane.
        position3.z = uiPlaneDistance;
        if ( cursor )
        {
            cursor.transform.position = position3;
        }
    }

    private bool CheckInputValid( Vector3 position )
    {
        // Bounds are inclusive, so a tap exactly on an edge counts as valid.
        if ( position.x < validInputArea.x || position.x > validInputArea.y )
        {
            return false;
        }
        if ( position.y < validInputArea.z || position.y > validInputArea.w )
        {
            return false;
        }
        return true;
    }
}
