/*
 * Editor context-menu helpers that enable or disable every BoolValueBinder and IntValueBinder
 * below this object and log how many transforms its hierarchy holds.
 */
using UnityEngine;
using Gravity.DataBinding;
using System.Linq;

public class GameMainMenuContextMenu : MonoBehaviour
{
	[ContextMenu("RemoveBoolValueBinder")]
	public void RemoveBoolValueBinder()
	{
		// The default GetComponentsInChildren skips inactive objects, so binders on hidden
		// children are left as they are.
		BoolValueBinder[] bools = this.GetComponentsInChildren<BoolValueBinder>();
		foreach (var boolBinder in bools)
		{
			boolBinder.enabled = false;
		}
	}

	[ContextMenu("AddBoolValueBinder")]
	public void AddBoolValueBinder()
	{
		BoolValueBinder[] bools = this.GetComponentsInChildren<BoolValueBinder>();
		foreach (var boolBinder in bools)
		{
			if (!boolBinder.enabled)
			{
				boolBinder.enabled = true;
			}
		}
	}

	[ContextMenu("RemoveIntValueBinder")]
	public void RemoveIntValueBinder()
	{
		IntValueBinder[] bools = this.GetComponentsInChildren<IntValueBinder>();
		foreach (var intBinder in bools)
		{
			if (intBinder.enabled)
			{
				intBinder.enabled = false;
			}
		}
	}
	
	[ContextMenu("AddIntValueBinder")]
	public void AddIntValueBinder()
	{
		IntValueBinder[] bools = this.GetComponentsInChildren<IntValueBinder>();
		foreach (var intBinder in bools)
		{
			if (!intBinder.enabled)
			{
				intBinder.enabled = true;
			}
		}
	}

	[ContextMenu("Count object")]
	public void CountObject()
	{
		// The count includes this object's own transform as well as active descendants.
		var children = this.transform.GetComponentsInChildren<Transform>();
		Debug.LogFormat("{0} child count: {1}", gameObject.name, children.Count());
	}
}
