/*
 * A skill that can be cancelled through one CancelSkill call.
 */
using UnityEngine;

public interface ICancelableSkill
{
    void CancelSkill();
}
