/*
 * Keeps a boat's kills, deaths and gold as synced values and runs the upgrade shop for the local
 * player. Update wires the panel buttons once, enables each by price and purchase limit, refreshes
 * the on-screen counters and adds 10 gold every 10 seconds. Each click handler changes cannon fire
 * rate or minimum speed, or unlocks a skill button, and asks the server to deduct the cost.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;

public class BoatKillsandDeaths : NetworkBehaviour {

    // player's kills, deaths and gold
    [SyncVar]
    [SerializeField] private int kills;
    [SyncVar]
    [SerializeField] private int deaths;
    [SyncVar]
    [SerializeField] public int golds;

    //text indicator above player
    public Text deathText;
    public Text killText;
    public Text goldText;

    /// <summary>
    /// Time of the last passive gold grant; because it starts at zero, the first grant comes once
    /// Time.time passes 10.
    /// </summary>
    private float tempTime;

    //side cannons whose fire rate gets upgraded
    public BoatFire bsLeft;
    public BoatFire bsRight;

    //gui
    private Button fRUpButton;
    private Button mSUpButton;
    private GUI gui;
    private bool onClickSetted;

    private Button buyShot;
    private Button buyMove;
    private bool boughtShot;
    private bool boughtMove;
    private boat Boat;

    // Use this for initialization
    void Start () {
        Boat = GetComponent<boat>();
        deathText = GameObject.Find("GUI/DeathNumber").GetComponent<Text>();
        killText = GameObject.Find("GUI/KillNumber").GetComponent<Text>();
        goldText = GameObject.Find("GUI/GoldNumber").GetComponent<Text>();
        gui = GameObject.FindGameObjectWithTag("GUI").GetComponent<GUI>();
    }
	
	// Update is called once per frame
	void Update () {
        // The buttons are looked up every frame while the panel is open, but onClickSetted
        // attaches the listeners only once, and only on the local player's boat, so one click
        // never buys twice.
        if (gui.panelIsOpen && isLocalPlayer)
        {
            fRUpButton = GameObject.Find("GUI/UpgradePanel/FireRateButton").GetComponent<Button>();
            mSUpButton = GameObject.Find("GUI/UpgradePanel/MinSpeedButton").GetComponent<Button>();
            buyShot = GameObject.Find("GUI/UpgradePanel/BuyQuickShotButton").GetComponent<Button>();
            buyMove = GameObject.Find("GUI/UpgradePanel/BuyFlashButton").GetComponent<Button>();

            if (!onClickSetted)
            {
                fRUpButton.onClick.AddListener(UpgradeFireRate);
                mSUpButton.onClick.AddListener(UpgradeMinSpeed);
                buyShot.onClick.AddListener(BuyShot);
                buyMove.onClick.AddListener(BuyFlash);
                onClickSetted = true;
            }

            //interactable add here
            if (golds < 100 || gui.FireSwordsNum >= 8)
            {
                // Fire-rate upgrades cost 100 gold and stop after 8 purchases counted in
                // gui.FireSwordsNum, so 150 gold with 8 bought still leaves the button disabled.
                fRUpButton.interactable = false;
            }
            else
            {
                fRUpButton.interactable = true;
            }

            if (golds < 100 || gui.MinPinsNum >= 8)
            {
                mSUpButton.interactable = false;
            }
            else
            {
                mSUpButton.interactable = true;
            }

            if (golds < 20 || boughtShot)
            {
                // Each skill costs 20 gold and can be bought once, tracked by boughtShot and
                // boughtMove.
                buyShot.interactable = false;
            }
            else
            {
                buyShot.interactable = true;
            }

            if (golds < 20 || boughtMove)
            {
                buyMove.interactable = false;
            }
            else
            {
                buyMove.interactable = true;
            }

        }


        if (isLocalPlayer)
        {
            // Only the local boat writes the shared GUI counters, so they show this player's own
            // numbers.
            deathText.text = deaths + "";
            killText.text = kills + "";
            goldText.text = golds + "";
        }

        // Adds 10 gold every 10 seconds: with the last grant at 12s, the next comes on the first
        // frame after 22s.
        if (Time.time - tempTime > 10f)
        {
            golds += 10;
            tempTime = Time.time;
        }
    }

    /// <summary>
    /// BoatStats calls this on the server for the owner of the killing bullet; each kill pays 100
    /// gold, the price of one upgrade.
    /// </summary>
    public void AddKills()
    {
        kills += 1;
        golds += 100;
    }

    public void AddDeaths()
    {
        deaths += 1;
    }

    /// <summary>
    /// Runs on the server so the new total reaches clients through the golds SyncVar; the price
    /// check is the panel's interactable rules.
    /// </summary>
    [Command]
    void Cmd_SpendGolds(int amount)
    {
        golds -= amount;
    }

    public void UpgradeFireRate()
    {
        // Each upgrade cuts both sides' cooldown by 0.1s, so eight upgrades from 1.0 leave about
        // 0.2s.
        bsLeft.fireRate -= 0.1f;
        bsRight.fireRate -= 0.1f;
        Cmd_SpendGolds(100);
        gui.FireSwordsNum += 1;
        gui.SetStars();
    }
    public void UpgradeMinSpeed()
    {
        GetComponent<boat>().yMinSpeed += 0.2f;
        Cmd_SpendGolds(100);
        gui.MinPinsNum += 1;
        gui.SetStars();
    }

    public void BuyShot()
    {
        Cmd_SpendGolds(20);
        gui.shotButton.SetActive(true);
        boughtShot = true;
        // The listener is added only on purchase, and boughtShot then disables the buy button, so
        // it is attached once.
        gui.shotButton.GetComponent<Button>().onClick.AddListener(()=> {
            Boat.QuickShot(3);
        });
    }

    public void BuyFlash()
    {
        Cmd_SpendGolds(20);
        gui.flashButton.SetActive(true);
        boughtMove = true;
        gui.flashButton.GetComponent<Button>().onClick.AddListener(() =>
        {
            Boat.Flash(150);
        });
    }
}
