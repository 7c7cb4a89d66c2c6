/*
 * Shows curShoes while this object's Animator is in a state tagged "Watch_Shoe" on the chosen
 * layer. Start hides the shoes. LateUpdate compares this frame's state tag with the one cached
 * from the previous frame: it shows the shoes when the tagged state is entered and hides them once
 * a transition starts from it.
 */
using UnityEngine;

/// <summary>
/// 手表鞋
/// </summary>
[RequireComponent(typeof(Animator))]
public class WatchShoesController : MonoBehaviour
{
    public GameObject curShoes;

    /// <summary>
    /// 检查动画所在层级
    /// </summary>
    public int layer;

    private int previousStateTagHash;

    private Animator animator;

    /// <summary>
    /// The tag is compared as a hash, matching AnimatorStateInfo.tagHash.
    /// </summary>
    private readonly int RelaxTagHash = Animator.StringToHash("Watch_Shoe");

    void Start()
    {
        curShoes.SetActive(false);
        animator = GetComponent<Animator>();
    }

    // Handle shoes sytle, etc.
    void LateUpdate()
    {
       
        AnimatorStateInfo stateInfo = animator.GetCurrentAnimatorStateInfo(layer);
        int currentStateTagHash = stateInfo.tagHash;

        // Stop shoes
        if (previousStateTagHash == RelaxTagHash && animator.IsInTransition(layer))
        {
            OnEndWatchShoes();
        }

        // Start shoes
        else if (previousStateTagHash != RelaxTagHash && currentStateTagHash == RelaxTagHash)
        {
           
            OnStartWatchShoes();
        }

        // Cache
        previousStateTagHash = currentStateTagHash;
    }

    public void OnStartWatchShoes()
    {
        if(curShoes)
            curShoes.SetActive(true);
    }

    public void OnEndWatchShoes()
    {
        if(curShoes)
            curShoes.SetActive(false);
    }


}
