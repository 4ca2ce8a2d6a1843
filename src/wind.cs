using UnityEngine;

public class wind : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        gm = GameObject.Find("GM").GetComponent<GM>();
    }

    private float windRot;
    private GM gm;

    // Update is called once per frame
    void Update()
    {
        // Lookup is retried while the reference is null, e.g. if Start ran before GM existed.
        if (gm == null) { gm = GameObject.Find("GM").GetComponent<GM>(); }
        windRot = gm.getWindRot();
        // The angle is applied around Z only, read as degrees.
        transform.rotation = Quaternion.Euler(0, 0, windRot);

    }
}
