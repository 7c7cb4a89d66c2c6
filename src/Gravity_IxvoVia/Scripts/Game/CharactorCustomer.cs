/*
 * Inspector-set anchors and prefabs on a character model; CharacterCustomManager reads petPoint to
 * attach the pet.
 */
using UnityEngine;

public class CharactorCustomer : MonoBehaviour
{
    public Transform weaponPoint;
    public Transform petPoint;
    public GameObject normalBullet;
    public GameObject mechaBullet;
    public GameObject missile;
    public Transform shadowNode;
    public bool mechaSkillContinous = true;
}
