// The host's part: builds the game's scene in code and runs it on typed commands (see README.md).
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

public static class Host
{
    /// <summary>
    /// Seconds in one simulated frame; wait splits its time into steps of this size, and press,
    /// click and touch each step one frame.
    /// </summary>
    const float Frame = 0.02f;

    static void Main()
    {
        Build();
        // Each input line is one command and its reply is written back at once; an empty reply
        // writes nothing, and end of input (ReadLine gives null) ends the run.
        for (string line; (line = Console.ReadLine()) != null;) Console.Write(Do(line));
    }

    /// <summary>
    /// The GameObject constructor adds the object to Scene.Objects, so everything made here is in
    /// the scene at once; a null parent leaves it at the root.
    /// </summary>
    static GameObject Make(string name, GameObject parent = null, string tag = "Untagged")
    {
        var obj = new GameObject(name) { tag = tag };
        obj.transform.parent = parent?.transform;
        return obj;
    }

    static Button MakeButton(string name, GameObject parent) => Make(name, parent).AddComponent<Button>();

    /// <summary>
    /// Names run from name1 to name8, e.g. SwordStar1 to SwordStar8, matching the eight stars
    /// GUI.SetStars can light.
    /// </summary>
    static GameObject[] Make8(string name, GameObject parent) => Enumerable.Range(1, 8).Select(i => Make(name + i, parent)).ToArray();

    // A bought skill's button: a click starts its cooldown.
    static GameObject SkillButton(string name, GameObject parent)
    {
        var button = MakeButton(name, parent);
        var cd = button.gameObject.AddComponent<ButtonCD>();
        cd.cdImage = Make("CD", button.gameObject).AddComponent<Image>();
        button.onClick.AddListener(cd.SetCD);
        return button.gameObject;
    }

    /// <summary>
    /// The left cannon gets direction 90 and the right -90; boat.QuickShots passes it to Cmd_Shoot,
    /// which turns the shot that many degrees from the bow.
    /// </summary>
    static BoatFire Cannon(string name, GameObject boatObject, int direction)
    {
        var cannon = Make(name, boatObject);
        cannon.AddComponent<AudioSource>();
        cannon.AddComponent<Collider2D>();
        var fire = cannon.AddComponent<BoatFire>();
        fire.direction = direction;
        return fire;
    }

    public static void Build()
    {
        Scene.Reset();
        var manager = Make("NetworkManager").AddComponent<NetworkManager>();
        // Two start positions, at x = -3 and x = 3; GetStartPosition hands them out in turn, so
        // Boat1 gets -3 and Boat2 gets 3.
        foreach (var x in new[] { -3, 3 })
        {
            var start = Make("StartPosition", manager.gameObject).transform;
            start.position = new Vector3(x, 0, 0);
            NetworkManager.RegisterStartPosition(start);
        }
        manager.StartHost();

        Make("GM").AddComponent<GM>();
        Make("wind").AddComponent<wind>();
        var lobby = Make("Lobby");
        Make("RoomName", lobby).AddComponent<InputField>().onEndEdit.AddListener(lobby.AddComponent<CreatGame>().SetRoomName);

        // Tagged GUI, so FindGameObjectWithTag("GUI") reaches it as well as Find("GUI").
        var guiObject = Make("GUI", null, "GUI");
        var gui = guiObject.AddComponent<GUI>();
        foreach (var name in new[] { "DeathNumber", "KillNumber", "GoldNumber" }) Make(name, guiObject).AddComponent<Text>();
        MakeButton("UpgradeButton", guiObject).onClick.AddListener(gui.UpgradeButton);
        gui.upgradePanel = Make("UpgradePanel", guiObject);
        foreach (var name in new[] { "FireRateButton", "MinSpeedButton", "BuyQuickShotButton", "BuyFlashButton" }) MakeButton(name, gui.upgradePanel);
        gui.swordStars = Make8("SwordStar", gui.upgradePanel);
        gui.pinStars = Make8("PinStar", gui.upgradePanel);
        gui.shotButton = SkillButton("ShotButton", guiObject);
        gui.flashButton = SkillButton("FlashButton", guiObject);

        var select = Make("CharacterSelectUI");
        // Ship0 to Ship5, one per hull made on each boat below.
        for (int i = 0; i < 6; i++) MakeButton("Ship" + i, select);
        MakeButton("Confirm", select).onClick.AddListener(select.AddComponent<CharacterSelectUI>().ConfirmButton);

        // Prefabs, out of the scene.
        var bullet = Make("Bullet");
        bullet.AddComponent<Bullet>();
        bullet.AddComponent<AudioSource>();
        bullet.AddComponent<Collider2D>();
        // Scene.Remove takes each prefab out of the scene, so it gets no Start or Update and Find
        // cannot see it; Instantiate copies it back in under the name with (Clone) added.
        Scene.Remove(bullet);
        var coinEffect = Make("AddCoinsEffect");
        coinEffect.AddComponent<AddCoinsEffect>();
        Scene.Remove(coinEffect);

        foreach (var name in new[] { "Boat1", "Boat2" })
        {
            var boatObject = Make(name, null, "Player");
            boatObject.AddComponent<Collider2D>();
            boatObject.AddComponent<boat>().bullet = bullet;
            var stats = boatObject.AddComponent<BoatStats>();
            stats.addCoinEffect = coinEffect;
            var kd = boatObject.AddComponent<BoatKillsandDeaths>();
            var hulls = Make("Hulls", boatObject);
            // Show and the tests take the index of the one hull active in the hierarchy as the
            // chosen hull, -1 when none is.
            boatObject.AddComponent<BoatSelect>().boats = Enumerable.Range(0, 6).Select(i => Make("Hull" + i, hulls)).ToArray();
            kd.bsLeft = Cannon("LeftCannon", boatObject, 90);
            kd.bsRight = Cannon("RightCannon", boatObject, -90);
            // objsNeedToDisabled is private, so it is set by reflection to the hulls and both
            // cannons; if the field's name changes, GetField gives null and SetValue throws
            // NullReferenceException.
            typeof(BoatStats).GetField("objsNeedToDisabled", BindingFlags.Instance | BindingFlags.NonPublic)
                .SetValue(stats, new[] { hulls, kd.bsLeft.gameObject, kd.bsRight.gameObject });
            // First Boat1 gets -3, then Boat2 gets 3.
            boatObject.transform.position = manager.GetStartPosition().position;
            NetworkServer.Spawn(boatObject);
            // Spawn is what adds the NetworkIdentity, so this must follow it; only Boat1 answers
            // the keys, as boat.Update returns early when isLocalPlayer is false.
            boatObject.GetComponent<NetworkIdentity>().isLocalPlayer = name == "Boat1";
        }
    }

    /// <summary>
    /// Every reply is an empty string or one error line; a verb without the name it needs throws
    /// IndexOutOfRangeException.
    /// </summary>
    public static string Do(string line)
    {
        // At most three parts, so "type RoomName North Sea" keeps "North Sea" whole as words[2]; a
        // blank line gives no words and falls to the default.
        var words = line.Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
        switch (words.FirstOrDefault())
        {
            case "wait":
                // Parsed with the invariant culture, so "0.1" works in any locale; wait 2.1 rounds
                // 2.1 / 0.02 to 105 frames, and under half a frame gives none.
                for (var i = Math.Round(float.Parse(words[1], CultureInfo.InvariantCulture) / Frame); i > 0; i--) Scene.Step(Frame);
                return "";
            case "press":
                // The key is down for just the frame stepped here, since Step clears Input.down at
                // its end.
                Input.down.Add(words[1]);
                Scene.Step(Frame);
                return "";
            case "hold":
                // hold and release step no frame; a held key counts through later waits until
                // released.
                Input.held.Add(words[1]);
                return "";
            case "release":
                Input.held.Remove(words[1]);
                return "";
            case "click":
                var button = GameObject.Find(words[1])?.GetComponent<Button>();
                // Find sees only active objects, so a button on a hidden panel answers can't click
                // as well.
                if (button == null || !button.interactable) return "can't click " + words[1] + "\n";
                // The click runs inside the next frame, after FixedUpdate and before Update.
                Scene.Step(Frame, button.onClick.Invoke);
                return "";
            case "type":
                // With no text, type sets an empty string; a name Find cannot see throws
                // NullReferenceException.
                var field = GameObject.Find(words[1]).GetComponent<InputField>();
                field.text = words.ElementAtOrDefault(2) ?? "";
                field.onEndEdit.Invoke(field.text);
                return "";
            case "touch":
                // touch needs both names; each object then gets OnTriggerEnter2D with the other's
                // collider, so the handlers on both sides run.
                GameObject a = GameObject.Find(words[1]), b = GameObject.Find(words[2]);
                // Contacts, like clicks, are taken in the next frame.
                Scene.Step(Frame, () =>
                {
                    a.SendMessage("OnTriggerEnter2D", b.GetComponent<Collider2D>());
                    b.SendMessage("OnTriggerEnter2D", a.GetComponent<Collider2D>());
                });
                return "";
            case "show":
                return Show();
            default:
                return "unknown command: " + line + "\n";
        }
    }

    /// <summary>
    /// For a rotation about Z, z = sin(θ/2) and w = cos(θ/2), so atan2(z, w) · 360/π gives θ in
    /// degrees, and +360 then % 360 keep it in 0 to 359; Euler(-90) gives -90, shown as 270.
    /// </summary>
    static string Heading(Transform t) => $"{(Math.Atan2(t.rotation.z, t.rotation.w) * 360 / Math.PI + 360) % 360:0}";

    static string Show()
    {
        var s = new StringBuilder();
        foreach (var name in new[] { "Boat1", "Boat2" })
        {
            var boatObject = GameObject.Find(name);
            // -1 when no hull is active in the hierarchy.
            var hull = Array.FindIndex(boatObject.GetComponent<BoatSelect>().boats, h => h.activeInHierarchy);
            s.AppendLine($"{name} at {boatObject.transform.position} heading {Heading(boatObject.transform)} health " +
                $"{boatObject.GetComponent<BoatStats>().GetCurrentHealth()} gold {boatObject.GetComponent<BoatKillsandDeaths>().golds} hull {hull}");
        }
        var gui = GameObject.Find("GUI").GetComponent<GUI>();
        s.AppendLine($"stars: swords {gui.swordStars.Count(o => o.activeSelf)} pins {gui.pinStars.Count(o => o.activeSelf)}");
        // Walks the scene in creation order; hidden objects and anything under them are left out.
        foreach (var o in Scene.Objects.Where(o => o.activeInHierarchy))
        {
            var text = o.GetComponent<Text>();
            if (text != null) s.AppendLine($"{o.name} {text.text}");
            var button = o.GetComponent<Button>();
            if (button != null) s.AppendLine($"button {o.name} {(button.interactable ? "" : "not ")}clickable" +
                (o.transform.GetComponentInChildren<Image>() is Image cd ? $" cooldown {cd.fillAmount:0.00}" : ""));
            var bullet = o.GetComponent<Bullet>();
            // The owner is looked up by the bullet's playerID; if no object has that netId the
            // name prints empty.
            if (bullet != null) s.AppendLine($"bullet of {NetworkServer.FindLocalObject(bullet.playerID)?.name} at {o.transform.position}");
            if (o.GetComponent<AddCoinsEffect>() != null) s.AppendLine($"coin effect at {o.transform.position}");
        }
        // timeScale is 0 while character select holds time still.
        s.AppendLine($"wind {Heading(GameObject.Find("wind").transform)} timeScale {Time.timeScale} room {GameObject.Find("Lobby").GetComponent<CreatGame>().roomName}");
        return s.ToString();
    }
}
