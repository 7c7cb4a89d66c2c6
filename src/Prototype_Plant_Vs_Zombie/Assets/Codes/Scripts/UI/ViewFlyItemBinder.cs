/*
 * Spawns a burst of ViewFlyItem copies that fly between this object and a target supplied by
 * ItemFlyManager whenever a bound bool event fires true. On Start it binds sourcePath to
 * TriggerEvent, plus callbackPath to FlyDoneCommand and iconNamePath to IconName when those are
 * set. It then registers the bindings with the nearest data context. Each item holds, waits a
 * delay that grows with its index, and then flies. On arrival it plays the end effect and runs the
 * bound command.
 */
using Gravity.DataBinding;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class ViewFlyItemBinder : MonoBehaviour
{
    public bool uiElement = true;
    public string sourcePath;
    public string callbackPath;
    public string iconNamePath;
    public bool reverseMove;

    public GameObject prefab;
    public int spawnNumberMin;
    public int spawnNumberMax;
    public float positionRange;
    public float holdSpan;
    public Vector3 offset;
    public ParticleSystem endFx;
    public float moveSpeed = 10;

    [SerializeField]
    private ItemFlyManager.TargetType targetType;
    private bool flyDone;    
    private UnityEvent<bool> triggerEvent;
    private List<IBinding> bindingList;
    private IDataContext dataContext;
    private Binding flyDoneBinding;
    private ICommand flyDoneCommand;
    private string iconName;

    public ICommand FlyDoneCommand {
        set { flyDoneCommand = value; }
    }

    public string IconName
    {
        get { return iconName; }
        set { iconName = value; }
    }

    /// <summary>
    /// The SetTrigger listener moves from the old event to the new one, so only the latest bound
    /// event can spawn items. Assigning null simply unhooks it, which OnDestroy relies on.
    /// </summary>
    public UnityEvent<bool> TriggerEvent {
        set {
            if (triggerEvent != null)
            {
                triggerEvent.RemoveListener(SetTrigger);
            }
            if (value != null)
            {
                value.AddListener(SetTrigger);
            }
            triggerEvent = value;
        }        
    }

	void Start()
    {
        CreateBinding();

        dataContext = BindingUtility.FindDataContext(transform);
        // Without a data context the error is logged and the bindings are never registered, so no
        // event ever reaches SetTrigger except through DoFly.
        if (dataContext == null)
        {
            Debug.LogError("Failed to find DataContext");
            return;
        }
        dataContext.AddBinding(bindingList);
    }

    void OnDestroy()
    {
        TriggerEvent = null;
        if (dataContext != null)
        {
            dataContext.RemoveBinding(bindingList);
        }
    }

    private void CreateBinding()
    {
        bindingList = new List<IBinding>();
        bindingList.Add(new Binding(sourcePath, this, "TriggerEvent"));
        if (!string.IsNullOrEmpty(callbackPath))
        {
            flyDoneBinding = new Binding(callbackPath, this, "FlyDoneCommand");
            bindingList.Add(flyDoneBinding);
        }

        if (!string.IsNullOrEmpty(iconNamePath))
        {
            bindingList.Add(new Binding(iconNamePath, this, "IconName"));
        }
    }

    [ContextMenu("DoFly")]
    public void DoFly()
    {
        SetTrigger(true);
    }

    private void SetTrigger(bool value)
    {
        if (!value)
        {
            return;
        }
        if (ItemFlyManager.Instance == null)
        {
            return;
        }
        var target = ItemFlyManager.Instance.GetTarget(targetType);
        if (target == null)
        {
            return;
        }
        // Integer Random.Range excludes the maximum. Example: min 3 and max 6 spawn 3 to 5 items,
        // and equal values spawn exactly min.
        var number = UnityEngine.Random.Range(spawnNumberMin, spawnNumberMax);
        for (int i = 0; i < number; i++)
        {
            var obj = Instantiate(prefab) as GameObject;
            var parent = ItemFlyManager.Instance.flyItemParent;
            if (uiElement)
            {
                obj.transform.SetParent(parent);
                // Becoming the last sibling draws the item above the other fly items. Scale is
                // reset to one after reparenting.
                obj.transform.SetAsLastSibling();
                obj.transform.localScale = Vector3.one;
            }
            var item = obj.GetComponent<ViewFlyItem>();
            // Item i waits holdSpan × i after its hold, which staggers the launches.
            item.delayTime = holdSpan * i;
            item.indexOffset = i;
            obj.transform.position = transform.position + UnityEngine.Random.insideUnitSphere * positionRange;
            var worldPosition = obj.transform.position;
            var worldTargetPosition = target.position;

            float currentDuration = (ItemFlyManager.Instance.GetTarget(targetType).position - obj.transform.position).magnitude;        
            // Flight time is the distance from the jittered spawn point divided by moveSpeed,
            // capped at maxFlyDuration. Example: 500 units at speed 10 gives 50 s before the cap.
            item.duration = Mathf.Clamp(currentDuration / moveSpeed, 0, ItemFlyManager.Instance.maxFlyDuration);
            // Reverse mode swaps the endpoints, so items fly from the target back to this object.
            if (reverseMove)
            {
                obj.transform.position = target.position;
                var worldScrPosition = transform.position;
                // Every item calls PlayAnimation on arrival, so the effect and the command run
                // once per item.
                item.StartFlyingFromUI2UI(worldTargetPosition + offset, worldScrPosition + offset, () => { PlayAnimation(target); }, true);
            }
            else
            {
                item.StartFlyingFromUI2UI(worldPosition + offset, worldTargetPosition + offset, () => { PlayAnimation(target); }, true);
            }
            
            // The icon is applied only when an icon path is bound.
            if (!string.IsNullOrEmpty(iconNamePath))
            {
                item.SetIcon(IconName);
            }
        }
    }

    private void PlayAnimation(Transform target)
    {
        if (endFx)
        {
            ParticleSystemPlayHelper.PlayFx(endFx, true);
        }
        // The command runs only if it is bound and its CanExecute check allows it.
        if (flyDoneCommand != null && flyDoneCommand.CanExecute())
        {
            flyDoneCommand.Execute();
        }
    }
}
