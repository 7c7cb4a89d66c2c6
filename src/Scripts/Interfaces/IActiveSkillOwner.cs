/*
 * Exposes an implementer's ActiveSkillModel as read-only.
 */
using UnityEngine;

public interface IActiveSkillOwner
{
    ActiveSkillModel ActiveSkill { get; }
}
