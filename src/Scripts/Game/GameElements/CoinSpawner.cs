/*
 * Spawns pooled coins wherever this object's trigger meets a collider tagged CoinSpawnPoint. Awake
 * registers each configured prefab with coinPool and indexes the configs by type. OnTriggerEnter
 * then passes the spawn point to SpawnCoin, which looks up the config and places one coin at the
 * point, or one coin per child of its groupNode, giving each coin a rotation phase offset.
 * RecycleCoin returns coins to the same pool. Instance lazily finds the spawner, and OnDisable
 * clears that cached reference.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CoinSpawner : MonoBehaviour {
	public enum CoinType
	{
		CoinIron,
		CoinSilver,
		CoinGold,
		CoinBig,
	}

	[Serializable]
	public class CoinConfig
	{
		public CoinType type;
		public GameObject prefab;
		public int preloadNumber;
		
		public CoinConfig (){
			preloadNumber = 10;
		}
	}
	
	public ObjectPool coinPool;

	public CoinConfig[] configs;

	public float rotationAngle = 30;

	public bool enableDebug = false;
	/// <summary>
	/// Filled in Awake; a type listed twice in configs makes Dictionary.Add throw after that prefab
	/// has already been registered.
	/// </summary>
	Dictionary<CoinType, CoinConfig> coinTypeDictionary;

	static CoinSpawner instance;

	public static CoinSpawner Instance
	{
		get
		{
			// Unity's null check is also true for a destroyed spawner, so a destroyed spawner is
			// looked up again; if none is found this logs and returns null.
			if( !instance )
			{
				instance = FindObjectOfType( typeof(CoinSpawner) ) as CoinSpawner;

				if( !instance )
				{
					Debug.Log( "Can not find CoinSpawner instance" );
				}
			}
			
			return instance;
		}			
	}

	void Awake()
	{
		coinTypeDictionary = new Dictionary<CoinType, CoinConfig>() ;

		foreach( var config in configs )
		{
			coinPool.RegisterPrefab( config.prefab, config.preloadNumber, true, config.preloadNumber );
			coinTypeDictionary.Add( config.type, config );
		}
	}	

	void OnDisable()
	{
		instance = null;
	}

	void OnTriggerEnter( Collider other )
	{
		if( other.CompareTag( "CoinSpawnPoint" ) )
		{
			CoinSpawnPoint spawnPoint = other.GetComponent<CoinSpawnPoint>();

			if( spawnPoint != null )
			{
				SpawnCoin( spawnPoint );
			}
		}
	}

	void SpawnCoin( CoinSpawnPoint spawnPoint )
	{
		if( enableDebug )
			Debug.Log( "SpawnCoin " + spawnPoint, spawnPoint );

		CoinConfig config;

		if( !coinTypeDictionary.TryGetValue( spawnPoint.coinType, out config ) )
		{
			Debug.LogWarning( "Unknown coin type " + spawnPoint.coinType, spawnPoint );
			return;
		}

		if( spawnPoint.groupNode == null )
		{
			SpawnCoin( config.prefab, spawnPoint.transform.position, 0 );
		}
		else
		{
			float angle = 0;

			foreach( Transform node in spawnPoint.groupNode )
			{
				// The angle grows before each spawn, so with rotationAngle 30 the children get 30,
				// 60, 90 and so on, and the twelfth child wraps back to phase 0.
				angle += rotationAngle;
				SpawnCoin( config.prefab, node.position, angle );
			}
		}
	}

	void SpawnCoin( GameObject prefab, Vector3 position, float angle )
	{
		GameObject coin = coinPool.GetFreeObject( prefab );

		// When the pool has no free object, nothing is placed for this position.
		if( coin == null )
		{
			return;
		}
		
		coin.transform.position = position;
		coin.SetActive( true );

		Coin o = coin.GetComponent<Coin>();

		// Turns the angle into a 0–1 animation phase, for example 390 % 360 / 360 = 30 / 360 ≈
		// 0.083.
		o.loopOffset = angle % 360 / 360;
		o.Init();
	}

    public void RecycleCoin(GameObject instance)
	{
		if( enableDebug )
			Debug.Log( "RecycleCoin " + instance, instance );

		coinPool.SetFreeObject( instance );	
	}
}
