using UnityEngine;

public class SelfDestory : MonoBehaviour {

    public float destoryTime = 2f;


	// Use this for initialization
	void Start () {
        // Scheduled once at start; removes the object destoryTime seconds later.
        Destroy(gameObject, destoryTime);
	}
	
	// Update is called once per frame
	void Update () {

	}
}
