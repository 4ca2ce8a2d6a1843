/*
 * Shows the upgrade panel and the stars for upgrades bought: Start hides the panel and both skill
 * buttons and draws the stars, UpgradeButton flips the panel open or shut, and SetStars redraws
 * from FireSwordsNum and MinPinsNum, so it must run again after either count changes.
 */
using UnityEngine;

public class GUI : MonoBehaviour {

    public GameObject upgradePanel;
    public bool panelIsOpen;

    // upgrades bought, shown as stars
    public int FireSwordsNum;
    public int MinPinsNum;
    public GameObject[] swordStars;
    public GameObject[] pinStars;

    // shown once the skill is bought
    public GameObject shotButton;
    public GameObject flashButton;

    // Use this for initialization
    void Start () {
        upgradePanel.SetActive(false);
        shotButton.SetActive(false);
        flashButton.SetActive(false);
        SetStars();
    }

    public void UpgradeButton()
    {
        panelIsOpen = !panelIsOpen;
        upgradePanel.SetActive(panelIsOpen);
    }

    public void SetStars()
    {
        for (int i = 0; i < swordStars.Length; i++)
        {
            // A count of 3 lights stars 0 to 2.
            swordStars[i].SetActive(i < FireSwordsNum);
        }
        for (int i = 0; i < pinStars.Length; i++)
        {
            pinStars[i].SetActive(i < MinPinsNum);
        }
    }
}
