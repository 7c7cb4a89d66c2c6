/*
 * Each time the object is enabled, plays the named state on its Animator.
 */
using UnityEngine;

public class EnablePlayAnimatorState : MonoBehaviour {
	public	string	animatorName;
	[SerializeField]
	private	Animator	anim;
	
	void OnEnable(){
		if(anim == null)
		    anim = GetComponent<Animator>();
		anim.Play(animatorName);
	}
}
