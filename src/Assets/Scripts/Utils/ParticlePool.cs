/*
 * Scene-wide front end to an ObjectPool of effect objects. Each Create method takes a free
 * instance for the prefab, places it and then activates it. Each returns null when the pool has no
 * free instance. The variants differ in parenting. CreateFx moves the object under the current
 * chunk's dynamicGroup when a chunk exists, while CreateFxWithoutDynamicGroup and
 * SkillPreviewCreateFx leave its parent alone. RecycleFx hands instances back to the pool.
 */
using UnityEngine;

public class ParticlePool : MonoBehaviour {

	public ObjectPool fxPool;
	public bool enableDebug = false;

	private static ParticlePool instance;
	/// <summary>
	/// Falls back to a scene search when no instance has run Awake. It logs and returns null if
	/// none exists, so callers must check the result.
	/// </summary>
	public static ParticlePool Instance { 
		get {
			if (!instance) {
				instance = FindObjectOfType (typeof(ParticlePool)) as ParticlePool;
				if (!instance) {
					Debug.Log ("Can not find ParticlePool instance");
				}
			}
			return instance;
		}
	}

	void Awake () {
		instance = this;
	}

	void OnDestroy () {
		instance = null;
	}

	public void RegisterPrefab (GameObject prefab, int number) {
		fxPool.RegisterPrefab (prefab, number, false, number);
	}

	public bool CheckHasPrefab (GameObject prefab) {
		return fxPool.CheckPrefabInPool (prefab);
	}

	/// <summary>
	/// Registers an unknown prefab on the spot, so this works with prefabs that were never passed
	/// to RegisterPrefab.
	/// </summary>
	public GameObject CreateFxDynamic (GameObject prefab, Vector3 position, Quaternion rotation) {
		if (!fxPool.CheckPrefabInPool (prefab)) {
			fxPool.RegisterPrefab (prefab, 1, true, 0);
		}

		return CreateFx (prefab, position, rotation);
	}

	/// <summary>
	/// 创建特效, 不添加到动态物件组
	/// </summary>
	public GameObject CreateFxWithoutDynamicGroup (GameObject prefab, Vector3 position, Quaternion rotation) {
		if (enableDebug) {
			Debug.Log ("CreateFx " + prefab.name, prefab);
		}
		GameObject obj = fxPool.GetFreeObject(prefab);
		if (obj == null) {
			return null;
		}
		obj.transform.position = position;
		obj.transform.rotation = rotation;
		obj.SetActive (true);
		return obj;
	}

	/// <summary>
	/// 创建特效, 默认添加到动态物件组
	/// </summary>
	public GameObject CreateFx (GameObject prefab, Vector3 position, Quaternion rotation) {
		if (enableDebug) {
			Debug.Log ("CreateFx " + prefab.name, prefab);
		}
		GameObject obj = fxPool.GetFreeObject(prefab);
		if (obj == null) {
			return null;
		}
		if (ChunkManager.Instance && ChunkManager.Instance.currentChunk) {
			Chunk chunk = ChunkManager.Instance.currentChunk;
			// With worldPositionStays true the pooled object keeps its world pose; the requested
			// position and rotation are applied right after.
			obj.transform.SetParent (chunk.dynamicGroup, true);
		}
		obj.transform.position = position;
		obj.transform.rotation = rotation;
		obj.SetActive (true);
		return obj;
	}

	/// <summary>
	/// Create特效，并且设parent在父节点下，调用方必须管理好引用，当父级被销毁后，这个特效也会被销毁
	/// </summary>
	public GameObject CreateFx (Transform parent, GameObject prefab) {
		if (enableDebug) {
			Debug.Log ("CreateFx " + prefab.name, prefab);
		}

		GameObject obj = fxPool.GetFreeObject (prefab);
		if (obj == null) {
			return null;
		}
		if (ChunkManager.Instance && ChunkManager.Instance.currentChunk) {
			Chunk chunk = ChunkManager.Instance.currentChunk;
			obj.transform.SetParent (chunk.dynamicGroup, true);
		}
		// Reparenting after the chunk step makes parent the final owner. The zeroed local pose
		// then puts the effect at the parent's origin.
		obj.transform.SetParent (parent);
		obj.transform.localPosition = Vector3.zero;
		obj.transform.localRotation = Quaternion.identity;
		obj.SetActive (true);
		return obj;
	}

	public GameObject SkillPreviewCreateFx (GameObject prefab, Vector3 position, Quaternion rotation) {
		if (enableDebug) {
			Debug.Log ("CreateFx " + prefab.name, prefab);
		}
		GameObject obj = fxPool.GetFreeObject(prefab);
		if (obj == null) {
			return null;
		}
		obj.transform.position = position;
		obj.transform.rotation = rotation;
		obj.SetActive (true);
		// Init is sent after activation, so receivers see an active object; objects with no Init
		// method are accepted.
		obj.SendMessage("Init", SendMessageOptions.DontRequireReceiver);
		return obj;
	}

	/// <summary>
	/// Sets no position, rotation or parent.
	/// </summary>
	public GameObject CreateFx(GameObject prefab) {
		if (enableDebug) {
			Debug.Log ("CreateFx " + prefab.name, prefab);
		}
		GameObject obj = fxPool.GetFreeObject(prefab);
		if (obj == null) {
			return null;
		}
		obj.SetActive (true);
		return obj;
	}

	public void RecycleFx (GameObject instance) {
		if (enableDebug) {
			Debug.Log ("RecycleFx " + instance.name, instance);
		}
		fxPool.SetFreeObject (instance);
	}

}
