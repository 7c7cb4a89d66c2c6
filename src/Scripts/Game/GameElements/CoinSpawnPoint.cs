/*
 * Marks a spot where CoinSpawner places coins of the chosen type, either singly or one per child
 * of groupNode.
 */
using UnityEngine;

public class CoinSpawnPoint : MonoBehaviour {
	public CoinSpawner.CoinType coinType = CoinSpawner.CoinType.CoinIron ;
	public Transform groupNode;
}
