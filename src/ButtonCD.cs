/*
 * Runs a timed cooldown on a UI button: SetCD disables it and records the start time, Update
 * shrinks cdImage's fill over cd seconds, and a coroutine re-enables it afterward.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ButtonCD : MonoBehaviour {
    public float cd = 5f;
    public Image cdImage;
    Button button;

    float tempTime;
    bool startCD = false;

	// Use this for initialization
	void Start () {
        button = GetComponent<Button>();
	}


    private void Update()
    {
        if (startCD)
        {
            // With cd 5 and 2 seconds elapsed, fill is 1 - 2/5 = 0.6; past cd it turns negative,
            // so that frame leaves the fill unchanged.
            float precent = 1- (Time.time - tempTime)/cd;
            if (precent >=0)
            {
                cdImage.fillAmount = precent;
            }
            
        }
    }

   public void SetCD()
    {

        button.interactable = false;
        tempTime = Time.time;

        startCD = true;

        StartCoroutine(StartCD());

    }

    IEnumerator StartCD()
    {

        yield return new WaitForSeconds(cd);

        cdImage.fillAmount = 0;
        startCD = false;
        button.interactable = true;
    }
}
