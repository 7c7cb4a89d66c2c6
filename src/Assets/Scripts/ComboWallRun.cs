/*
 * Holds the wall-run direction for a combo wall run segment.
 */
using UnityEngine;

public class ComboWallRun : MonoBehaviour 
{
    public PlayerController.ComboWallRunDirection direction;
}
