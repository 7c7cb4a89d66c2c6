/*
 * Carries one hit's damage, source object, attack type and extra effect; Clone gives each hit its
 * own shallow copy.
 */
using System;

[Serializable]
public class DamageArgs : ICloneable<DamageArgs>
{
	public float damagePoint;
	//for damage visualize
	public UnityEngine.GameObject sender;
	public GenericAttackType attackType;
	public AdditionalEffect additionalEffect;
	internal bool overrideDropNumber;
	internal int overridedNumber;

	public DamageArgs Clone()
	{
		return (DamageArgs)MemberwiseClone();
	}
}
