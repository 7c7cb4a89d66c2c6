using UnityEngine;

public class RealTimeFxSimulator : MonoBehaviour {
    public ParticleSystem fx;

    // Use this for initialization
    void Start() {
		if (!fx) {
			fx = GetComponent<ParticleSystem>();
		}
    }
	
	// Update is called once per frame
	void Update () {
		// Unscaled time keeps the effect playing, with its children, even while timeScale is zero.
		if (fx)
			fx.Simulate(Time.unscaledDeltaTime, true, false);
	}
}
