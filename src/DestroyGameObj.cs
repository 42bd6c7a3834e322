using UnityEngine;

public class DestroyGameObj : MonoBehaviour {

	// Use this for initialization
	void Start () {
		// The object removes itself on its first frame, so whatever it is attached to never lasts
		// beyond Start.
		Destroy(gameObject);
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
