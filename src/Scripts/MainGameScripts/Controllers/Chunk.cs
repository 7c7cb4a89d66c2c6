/*
 * A track segment built from a center lane spline and extra lane splines. Awake caches the
 * splines, adds a kinematic DynamicGroup child, and collects recyclable items and broken roads.
 * Init links the chunk after the previous one, reactivates its items, and places pooled scene
 * effects. Update then waits for the center lane's spline to be ready, measures the chunk and
 * joins its lanes to the previous chunk's lanes once. When the player enters the trigger, the
 * chunk becomes current and the previous one is recycled. RecycleChunk returns its resources, and
 * context-menu helpers precompute distances and sorted spawn lists.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using FluffyUnderware.Curvy;
using UnityEngine;

public class Chunk : MonoBehaviour {
	const int LaneCount = 3;
	public float Distance {
		get { return distance; }
	}
	public enum ScheduleTaskType {
		None = 0,
		EnableSpline = 1,
		ConnectSpline = 2,
		ConnectChunk = 3,
		EnableRecycleItem = 4,
		EnableRenders = 5
	}
	[Serializable]
	public class ConnectPointsPeer {
		public CurvySplineSegment firstNode;
		public CurvySplineSegment nextNode;
	}
	[Serializable]
	public class ChunkManagedParticle {
		public CurvySpline spline;
		public Transform parentNode;
		public GameObject particlePrefab;
		public Vector3 localPosition;
		public Vector3 localScale;
		[Rotation]
		public Quaternion localRotation;
		public float totalDistance;
		public float distanceToStart;
		internal Chunk owner;

		public float Distance2Player () {
			PlayerController playerController = PlayerController.Instance;
			// Positive while the particle lies ahead of the player's calculated distance.
			return distanceToStart - playerController.calculatedDistance;
		}

		public override int GetHashCode () {
			return base.GetHashCode();
		}

		/// <summary>
		/// Entries match when they share prefab and parent node, whatever their offsets.
		/// </summary>
		public override bool Equals (object obj) {
			var particle = obj as ChunkManagedParticle;
			if(particle == null) {
				return false;
			}
			return particle.particlePrefab == particlePrefab && particle.parentNode == parentNode;
		}

		public void SetupTransform (Transform targetTransform) {
			targetTransform.position = parentNode.TransformPoint(localPosition);
			targetTransform.localScale = localScale;
			targetTransform.localRotation = parentNode.rotation * localRotation;
		}

		/// <summary>
		/// The helper picks the closest lane spline to the world spawn point and writes the
		/// distance into totalDistance.
		/// </summary>
		public void FindNearnestSpline (CurvySpline startSpline, IEnumerable<CurvySpline> nextSplines) {
			if(parentNode == null) {
				return;
			}
			Vector3 localF = parentNode.TransformPoint(localPosition);
			float t;
			int laneIndex;
			spline = CurvySplineHelper.GetNeanestSpline(localF, startSpline, nextSplines, out laneIndex, out totalDistance);
			if(spline == null) {
				Debug.Log(parentNode.name, parentNode);
			}
			Vector3 relatedPosition = spline.transform.InverseTransformPoint(localF);
			float tFinal = spline.GetNearestPointTF(relatedPosition);
			t = spline.TFToDistance(tFinal);
		}
	}
	public class ParticleComparer : IComparer<ChunkManagedParticle> {
		/// <summary>
		/// Ascending by totalDistance; InitChunk sorts particleList with it.
		/// </summary>
		public int Compare (ChunkManagedParticle x, ChunkManagedParticle y) {
			if(x.totalDistance < y.totalDistance) {
				return -1;
			}else if(x.totalDistance > y.totalDistance) {
				return 1;
			}else {
				return 0;
			}
		}
	}
	public Transform startNode;
	public Transform endNode;
	public Lane centerLane;
	public Lane[] extraLanes;

	[Header("Combo Bumper Connection")]
	public ConnectPointsPeer[] connectPointsPeer;

	public bool bossChunk;
	public Transform trigger;
	public float distance;
	public float startTriggerDistance;
	public List<GameElementPoint> elementsPoints;
	public List<ChunkManagedParticle> particleList;
	public CurvySpline[] splines;
	public List<GameObject> artRenders;
	public string style;
	[Header("StoryMode")]
    public bool autoPushSpawnPoint = false;
	public bool markInUse = false;
	public string introAnimation;
	/// <summary>
	/// lastChunk and nextChunk form a chain linked in Init.
	/// </summary>
	internal Chunk lastChunk;

	private bool markedNeedConnect = false;

	private List<GameObject> effectList;

	private bool isInitialized = false;
	public List<IRecyclableInstance> recyclableInstances;
	private List<BrokenRoad> brokenRoadList;
	private bool triggered = false;

	internal Chunk nextChunk;
	internal string prefabName;
	internal Transform dynamicGroup;
	internal CurvySpline startSpline;
	internal List<CurvySpline> nextSplines;

	void Awake () {
		startSpline = centerLane.GetComponent<CurvySpline>();
		nextSplines = new List<CurvySpline>();
		foreach (var lane in extraLanes) {
			nextSplines.Add(lane.GetComponent<CurvySpline>());
		}
		effectList = new List<GameObject>();

		// worldPositionStays false puts the group at the chunk origin; RecycleChunk kills the
		// dynamic elements under it.
		var go = new GameObject("DynamicGroup");
		go.transform.SetParent(transform, worldPositionStays: false);
		dynamicGroup = go.transform;
		var rootRigidbody = go.AddComponent<Rigidbody>();
		rootRigidbody.useGravity = false;
		rootRigidbody.isKinematic = true;
		for (int i = 0; i < splines.Length; i++) {
			var spline = splines[i];
			spline.UsePooling = false;
			spline.CheckTransform = false;
			spline.gameObject.SetActive(true);
		}
		isInitialized = false;

		GetRecyclableInstance();
		GetBrokenRoadInstance();
	}

	void Start () {
		// Placed chunks register their spawn points at offset 0 and set up lightmaps here, and
		// LagacySplineConnect skips them.
		if(autoPushSpawnPoint) {
			AddGameElementDistance(0);
			PushSpawnPointToController();
			var lightmapDatas = GetComponentsInChildren<PrefabLightmapData>();
			foreach(var p in lightmapDatas) {
				p.InitPrefabLightmapData();
			}
		}
		// The intro prefab is loaded by Resources path and parented with an identity local
		// transform; if the load fails, Start returns.
		if(!string.IsNullOrEmpty(introAnimation)) {
			var introPrefab = Resources.Load<GameObject>(introAnimation);
			if(introPrefab == null) {
				return;
			}
			var introInstance = UnityEngine.Object.Instantiate(introPrefab);
			introInstance.transform.SetParent(transform);
			introInstance.transform.localPosition = Vector3.zero;
			introInstance.transform.localRotation = Quaternion.identity;
			introInstance.transform.localScale = Vector3.one;
			introPrefab = null;
			Resources.UnloadUnusedAssets();
		}
	}

	void Update () {
		LagacySplineConnect();
	}

	/// <summary>
	/// Recyclables are deactivated and flags cleared first; dynamic elements and pooled effects are
	/// released only when dynamicGroup exists.
	/// </summary>
	public void RecycleChunk () {
		foreach (var s in recyclableInstances) {
			s.DeActiveInstance();
		}
		markInUse = false;
		triggered = false;
		if (dynamicGroup == null) {
			return;
		}
		if(GameElementController.Instance == null) {
			Debug.LogError("GameElementController null");
		}
		var chunkDynamicGroup = dynamicGroup.GetComponentsInChildren<IDynamicGroupElement>(true);
		foreach (var d in chunkDynamicGroup) {
			d.Kill();
		}
		foreach (var effect in effectList) {
			if(effect == null) {
				continue;
			}
			GameElementController.Instance.pool.SetFreeObject(effect);
		}
		effectList.Clear();
	}

	public void ActiveRecycleResource () {
		foreach (var s in recyclableInstances) {
			s.ActiveInstance();
		}
	}
	/// <summary>
	/// pLastChunk must be non-null. Resetting isInitialized makes the next Update remeasure and
	/// reconnect the lanes.
	/// </summary>
	public void Init (Chunk pLastChunk) {
		triggered = false;
		markedNeedConnect = true;
		lastChunk = pLastChunk;
		lastChunk.nextChunk = this;

		markInUse = true;
		isInitialized = false;
		ActiveRecycleResource();
		ResetBrokenRoad();

		var lightmapDatas = GetComponentsInChildren<PrefabLightmapData>();
		foreach(var p in lightmapDatas) {
			p.InitPrefabLightmapData();
		}
		var effectPoints = GetComponentsInChildren<ChunkMetaData>();
		foreach (var e in effectPoints) {
			if(e.sceneEffect == null) {
				continue;
			}
			// Each pooled effect is kept in effectList so RecycleChunk can return it.
			var eGo = GameElementController.Instance.GetFreeObject(e.sceneEffect);
			effectList.Add(eGo);
			eGo.SetActive(true);
			eGo.transform.position = e.transform.position;
		}
	}
	/// <summary>
	/// Turns chunk distances into run distances: totalDistance 12 with generateDistance 300 gives
	/// 312.
	/// </summary>
	public void AddGameElementDistance (float generateDistance) {
		foreach (var e in elementsPoints) {
			e.distanceToStart = e.totalDistance + generateDistance;
		}
		
		foreach (var p in particleList) {
			p.distanceToStart = p.totalDistance + generateDistance;
		}
	}
	/// <summary>
	/// With no GameElementController, nothing is registered.
	/// </summary>
	public void PushSpawnPointToController () {
		if(GameElementController.Instance) {
			GameElementController.Instance.AddGameElementPoint(elementsPoints);
			GameElementController.Instance.AddParticleElementPoint(particleList, this);
		}
	}

	/// <summary>
	/// Rotates the chunk by the negated Euler angles of startNode combined with rotation, then
	/// shifts it by the rotated origin-to-startNode offset.
	/// </summary>
	public void SetPosition (Vector3 position, Quaternion rotation) {
		var inversedEuler = startNode.rotation.eulerAngles;
		inversedEuler = -inversedEuler;
		transform.rotation = Quaternion.Euler(inversedEuler) * rotation;

		Vector3 startNodeToTrigger = transform.position - startNode.position;
		transform.position = position + startNodeToTrigger;
	}
	/// <summary>
	/// Acts once per use: only for in-use chunks, on the Player tag, until triggered is cleared by
	/// Init or RecycleChunk. A style change from the previous current chunk frees unused resources.
	/// </summary>
	private void OnTriggerEnter(Collider other) {
		if(!markInUse) {
			return;
		}
		if(other.tag == "Player" && !triggered) {
			if(ChunkManager.Instance != null) {
				ChunkManager.Instance.RecycleLastChunk(this);
				var temp = ChunkManager.Instance.currentChunk;
				ChunkManager.Instance.currentChunk = this;
				if(temp && !string.IsNullOrEmpty(temp.style) && temp.style != style && GameElementController.Instance) {
					GameElementController.Instance.DeleteUnusedResource();
				}
			}
			triggered = true;
		}
	}

	private void ResetBrokenRoad () {
		if(brokenRoadList == null) {
			return;
		}
		foreach (var road in brokenRoadList) {
			if(road == null) {
				continue;
			}
			road.DisableRoad();
		}
	}
	/// <summary>
	/// Cleared and refilled, inactive children included.
	/// </summary>
	private void GetBrokenRoadInstance () {
		if(brokenRoadList == null) {
			brokenRoadList = new List<BrokenRoad>();
		}else {
			brokenRoadList.Clear();
		}
		brokenRoadList.AddRange(GetComponentsInChildren<BrokenRoad>(true));
	}
	/// <summary>
	/// Unlike GetBrokenRoadInstance, this appends without clearing the list first.
	/// </summary>
	private void GetRecyclableInstance () {
		if(recyclableInstances == null) {
			recyclableInstances = new List<IRecyclableInstance>();
		}
		recyclableInstances.AddRange(GetComponentsInChildren<IRecyclableInstance>(true));
	}
	
#region InspectorHelpers

	[ContextMenu("Init Chunk")]
	public void InitChunk () {
		CurvySpline playerSpline = centerLane.GetComponent<CurvySpline>();
		// The trigger is moved into spline space for GetNearestPointTF, then the TF is turned into
		// a distance along the spline.
		Vector3 localF = playerSpline.transform.InverseTransformPoint(trigger.transform.position);
		float tFinal = playerSpline.GetNearestPointTF(localF);
		startTriggerDistance = playerSpline.TFToDistance(tFinal);
		
		CalculateDistance();
		GetElementsPoints();
		particleList.Sort(new ParticleComparer());
	}

	[ContextMenu("InverseConnection")]
	void InverseConnection () {
		if(centerLane == null) {
			return;
		}
		List<Lane> templeLanes = new List<Lane>();
		var currentSpline = centerLane.GetComponent<CurvySpline>();
		while(true) {
			var connection = currentSpline.LastVisibleControlPoint.Connection;
			if(connection == null) {
				break;
			}
			var nextPoint = CurvySplineHelper.GetConnectedCP(connection, currentSpline.LastVisibleControlPoint, 1);
			var nextChunkLane = nextPoint.Spline.GetComponent<Lane>();
			currentSpline = nextPoint.Spline;
			if(nextChunkLane == null) {
				break;
			}
			templeLanes.Add(nextChunkLane);
		}
		extraLanes = templeLanes.ToArray();
	}
	[ContextMenu("GetElementsPoints")]
	void GetElementsPoints () {
		GameElementPoint[] points = GetComponentsInChildren<GameElementPoint>(true);
		elementsPoints = new List<GameElementPoint>();
		foreach (var p in points) {
			p.owner = this;
		}
		elementsPoints.AddRange(points);
		elementsPoints.Sort(
			delegate(GameElementPoint x, GameElementPoint y) {
				if(x.totalDistance < y.totalDistance) {
					return -1;
				}else if(x.totalDistance > y.totalDistance) {
					return 1;
				}else {
					return 0;
				}
			}
		);
	}
	[ContextMenu("CalculateDistance")]
	void CalculateDistance() {
		// Total length of all lanes: a center of 40 and two extras of 30 give 100.
		distance = centerLane.GetComponent<CurvySpline>().Length;
		foreach (var other in extraLanes) {
			var otherCSpline = other.GetComponent<CurvySpline>();
			distance += otherCSpline.Length;
		}
		var centerCSpline = centerLane.GetComponent<CurvySpline>();
		Vector3 localF = centerCSpline.transform.InverseTransformPoint(trigger.transform.position);
		float tFinal = centerCSpline.GetNearestPointTF(localF);
		startTriggerDistance = centerCSpline.TFToDistance(tFinal);
	}


	[ContextMenu("DisableRecycleItem")]
	public void DisableRecycleItem () {
		GetRecyclableInstance();
		foreach(var instance in recyclableInstances) {
			if(instance.GameObject) {
				instance.GameObject.SetActive(false);
			}
		}
		artRenders.Clear();
		foreach (Transform child in transform) {
			if(child.name != "art") {
				continue;
			}
			foreach (Transform art in child) {
				artRenders.Add(art.gameObject);
				art.gameObject.SetActive(false);
			}
		}
	}

#endregion InspectorHelpers
	
	/// <summary>
	/// Called every Update but acts once per Init, when the center lane's leftSpline is
	/// initialized; the three lanes connect only while the chunk is in use.
	/// </summary>
	private void LagacySplineConnect () {
		if(autoPushSpawnPoint) {
			return;
		}
  		var centerIsInitialized = centerLane.leftSpline.IsInitialized;
		if(!isInitialized && centerIsInitialized) {
			CalculateDistance();
			if(markInUse) {
				CurvySplineHelper.ConnectChunk(lastChunk, this, CurvySplineHelper.ConnectChunkIndex.Left);
				CurvySplineHelper.ConnectChunk(lastChunk, this, CurvySplineHelper.ConnectChunkIndex.Center);
				CurvySplineHelper.ConnectChunk(lastChunk, this, CurvySplineHelper.ConnectChunkIndex.Right);
			}
			isInitialized = true;
		}
	}
}
