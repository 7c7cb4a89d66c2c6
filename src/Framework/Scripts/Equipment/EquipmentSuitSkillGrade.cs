/*
 * Three grades, A to C, numbered from 1 so that none of them is zero.
 */
using UnityEngine;

public enum EquipmentSuitSkillGrade
{
    Grade_A = 1,
    Grade_B = 2,
    Grade_C = 3,
}
