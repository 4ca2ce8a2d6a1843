using UnityEngine;

public class AddCoinsEffect : MonoBehaviour {

	// Use this for initialization
	void Start () {
        Destroy(gameObject, 1f);
    }

    // Update is called once per frame
    void Update () {
        // Rises 1.5 units per second in local space during its one-second life.
        this.transform.Translate(Vector2.up * 1.5f*Time.deltaTime);
    }
}
