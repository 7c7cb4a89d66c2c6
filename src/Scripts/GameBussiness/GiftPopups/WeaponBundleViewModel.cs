/*
 * Gift-package view bound under the name WeaponBundleViewModel, with inherited behavior.
 */
using Gravity.IxvoVia;
using UnityEngine;

public class WeaponBundleViewModel : BaseBundleViewModel
{
    protected override string BindName
    {
        get
        {
            return "WeaponBundleViewModel";
        }
    }



}
