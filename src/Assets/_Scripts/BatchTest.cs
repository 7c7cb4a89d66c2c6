/*
 * Shows a running frame rate in a UI Text. From the inspector context menu, it also merges the
 * meshes in objs into one new object per shared material and hides the originals; the two features
 * share no state.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class BatchTest : MonoBehaviour {
	public float updateInterval = 0.5f;
	public GameObject[] objs;

	private Dictionary<Material, List<CombineInstance>> combine;

	int count;
	public Text frame;
	private float accum;   // FPS accumulated over the interval
    private float timeleft; // Left time for current interval
    private int frames; // Frames over current interval

	void Update() {
        
		// timeleft starts at 0, so the first frame already publishes a reading. After that, one
		// reading appears every updateInterval seconds of unscaled time.
		timeleft -= Time.unscaledDeltaTime;
        // Adds one per-frame rate sample; the shown value is accum divided by frames. Example:
        // samples 28, 30 and 32 over three frames give 30.00, shown in green.
        accum += Time.timeScale/Time.deltaTime;
        ++frames;

        // Interval ended - update GUI text and start new interval
        if( timeleft <= 0.0 ) {
			float fps = accum / frames;
			string format = System.String.Format("FPS: {0:F2}",fps);
			frame.text =format;
			// Below 10 is red, from 10 up to 30 is yellow, and 30 or more is green.
			if(fps < 10){
				frame.color = Color.red;
			}else if(fps < 30){
				frame.color = Color.yellow;
			}else{
				frame.color = Color.green;
			}
			timeleft = this.updateInterval;
            accum = 0.0f;
            frames = 0;
        }
    }

	[ContextMenu("Combine")]
	void CombineMesh(){
		// Each call rebuilds the grouping from scratch. Every entry in objs needs a MeshRenderer
		// and a MeshFilter, and sub-mesh i is paired with material i. Example: A with [M1, M2] and
		// B with [M1] give M1 two instances and M2 one, so two new objects.
		combine = new Dictionary<Material, List<CombineInstance>> ();
		List<Mesh> combinedList = new List<Mesh>();
		foreach(var obj in objs){
			MeshRenderer mr = obj.GetComponent<MeshRenderer>();
			MeshFilter mf = obj.GetComponent<MeshFilter>();
			// materials more than 1
			for(int i = 0; i < mr.sharedMaterials.Length; i++){
				CombineInstance combineInstance = new CombineInstance();
				// The world matrix is baked into the combined vertices, so the new objects,
				// created at the origin, keep the geometry where it was.
				combineInstance.transform = mr.transform.localToWorldMatrix;
				combineInstance.subMeshIndex = i;
				combineInstance.mesh = mf.sharedMesh;

				Material mat = mr.sharedMaterials[i];
				if(combine.ContainsKey(mat)){
					combine[mat].Add(combineInstance);
				}else{
					combine.Add(mat, new List<CombineInstance>(){combineInstance});
				}
			}
		}

		foreach(var kvp in combine){
			if(kvp.Value.Count < 1){
				continue;
			}
			GameObject go = new GameObject();
			MeshFilter mf = go.AddComponent<MeshFilter>();
			MeshRenderer mr = go.AddComponent<MeshRenderer>();

			Mesh combinedMesh = new Mesh();

			CombineInstance[] ciArr = kvp.Value.ToArray();
			combinedMesh.CombineMeshes(ciArr);

			foreach(var ci in kvp.Value){
				combinedList.Add(ci.mesh);
			}

			mf.sharedMesh = combinedMesh;
			mr.sharedMaterial = kvp.Key;
		}

		// The sources are deactivated rather than destroyed; the merged objects remain.
		foreach(var obj in objs){
			obj.SetActive(false);
		}
	}
}
