using UnityEngine;

public class CharacterSelectUI : MonoBehaviour {

	// Use this for initialization
	void Start () {
        // Freezes scaled time until ConfirmButton restores it to 1.
        Time.timeScale = 0;
    }

    // Update is called once per frame
    void Update () {
		
	}

    public void ConfirmButton()
    {
        Time.timeScale = 1;
        Destroy(gameObject);
    }
}
