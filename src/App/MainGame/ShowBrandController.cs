/*
 * Shows the brand object only while the Animator's current state on the given layer carries the
 * "GetModel" tag, and hides it otherwise; Start hides it first and assigns materialItem to its
 * MeshRenderer.
 */
using UnityEngine;

public class ShowBrandController : MonoBehaviour
{
	public int layer;
	public GameObject brand;
	public Material materialItem;

	private Animator animator;
	private MeshRenderer meshRender;

	private readonly int GetModelTagHash = Animator.StringToHash("GetModel");

	private void Start ()
	{
		brand.SetActive(false);
		animator = this.GetComponent<Animator>();

		meshRender = brand.GetComponent<MeshRenderer>();
		meshRender.material = materialItem;
	}

	private void LateUpdate()
	{
		AnimatorStateInfo stateInfo = animator.GetCurrentAnimatorStateInfo(layer);
		int stateTag = stateInfo.tagHash;

		if (stateTag == GetModelTagHash)
			brand.SetActive(true);
		else
		{
			if (brand.activeInHierarchy)
				brand.SetActive(false);
		}
	}
}
