// The start: does Unity's part. It builds what the scene and its prefabs hold, runs frames, takes
// typed commands as the player's input and prints what the screen shows.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI.Extensions;

// Parsing and printing use the invariant culture, so "steer 0.5" reads as one half and Place
// prints "(1.5, -2.0)" on any machine, whatever its locale.
CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
// Build must come first: Load wakes only root objects that are in the scene and active, so objects
// taken out by Host.Prefab get no Awake, and the first Frame then sends Start before any Update.
Scene.Build();
Host.Load();
Host.Frame();
Console.WriteLine(Scene.Status());
string line;
// Ends at the end of input, or once Application.Quit has set Host.quit, whether from the quit
// command or from a script.
while (!Host.quit && (line = Console.ReadLine()) != null)
{
    Scene.Command(line);
    Console.WriteLine(Scene.Status());
}

/// <summary>
/// Holds the objects that Command and Status reach into; they are null until Build runs.
/// </summary>
public static class Scene
{
    public static CanvasController canvas;
    public static MenuScript menu;
    public static BuyCarMenu shop;

    public static void Build()
    {
        Camera camera = new GameObject("Main Camera").AddComponent<Camera>();
        camera.orthographicSize = 10;
        // A portrait view: with half-height 10 and aspect 0.5625, Camera.ViewportToWorldPoint
        // spans x from -5.625 to 5.625 and y from -10 to 10 around the origin.
        camera.aspect = 9f / 16f;
        camera.transform.position = new Vector3(0, 0, -10);

        canvas = new GameObject("Canvas").AddComponent<CanvasController>();
        GameUIScript gameUI = canvas.gameUI = Child(canvas.gameObject, "GameUI").AddComponent<GameUIScript>();
        gameUI.coin = Text(gameUI.gameObject, "Coin");
        gameUI.score = Text(gameUI.gameObject, "Score");
        gameUI.addPoint = Text(gameUI.gameObject, "AddPoint");
        // The "+points" label starts hidden; Status prints it only while it is active.
        gameUI.addPoint.gameObject.SetActive(false);
        canvas.wheel = Child(gameUI.gameObject, "Wheel").AddComponent<Wheel>();
        // The game panel starts hidden, so the menu is the first screen Status reports.
        gameUI.gameObject.SetActive(false);

        menu = canvas.menu = Child(canvas.gameObject, "Menu").AddComponent<MenuScript>();
        menu.gameObject.tag = "Menu";
        menu.score = Text(menu.gameObject, "Score");
        menu.highScore = Text(menu.gameObject, "HighScore");
        menu.coin = Text(menu.gameObject, "Coin");
        menu.startGameMenu = Child(menu.gameObject, "StartGameMenu");
        menu.freeCoin = Child(menu.startGameMenu, "FreeCoin");
        menu.buyNoAdBtn = Child(menu.startGameMenu, "BuyNoAd");
        menu.buyCarMenu = Child(menu.gameObject, "BuyCarMenu");
        shop = menu.buyCarMenu.AddComponent<BuyCarMenu>();
        shop.locked = Child(menu.buyCarMenu, "Locked");
        shop.unlocked = Child(menu.buyCarMenu, "Unlocked");
        shop.price = Text(menu.buyCarMenu, "Price").gameObject;
        shop.coinIcon = Child(menu.buyCarMenu, "CoinIcon");
        shop.playBtn = Child(menu.buyCarMenu, "Play");
        shop.hss = Child(menu.buyCarMenu, "Cars").AddComponent<HorizontalScrollSnap>();
        // Six scroll pages, one for each player prefab built below, so page i and car i share an
        // index.
        shop.cars = Enumerable.Range(0, 6).Select(i => Child(shop.hss.gameObject, "Car " + i)).ToArray();
        menu.buyCarMenu.SetActive(false);

        new GameObject("PlayGames").AddComponent<PlayGamesScript>();
        new GameObject("Ads").AddComponent<GoogleMobileAdsScript>();

        GameManager manager = new GameObject("GameManager").AddComponent<GameManager>();
        // Prefabs leave the scene at once: they get no messages and are not found by tag, and only
        // their Instantiate copies take part in frames.
        manager.explosion = Host.Prefab(new GameObject("Explosion"));
        GameObject cop = Body("Cop");
        cop.AddComponent<Rigidbody2D>();
        cop.AddComponent<Enemy>().speed = 5.5f;
        manager.enemyPrefab = Host.Prefab(cop);
        manager.coinPrefab = Host.Prefab(Body("Coin"));
        manager.barrierPrefab = Host.Prefab(Body("Barrier"));
        manager.enemyList = new List<GameObject>();
        manager.playerPrefabs = new List<GameObject>();
        for (int i = 0; i < 6; i++)
        {
            GameObject car = Body("Player");
            car.name = "Car " + i;
            car.AddComponent<Rigidbody2D>();
            CarPhysics physics = car.AddComponent<CarPhysics>();
            // Cars grow faster and steer harder by index: car 0 has speed 6 and steering 2, and
            // car 5 has speed 8.5 and steering 3.
            physics.speed = 6 + i * 0.5f;
            physics.steering = 2 + i * 0.2f;
            GameObject shield = Child(car, "Shield");
            SpriteRenderer sprite = shield.AddComponent<SpriteRenderer>();
            // Starts hidden; Status reports "shield on" only while this renderer is enabled.
            sprite.enabled = false;
            sprite.color = new Color(0.3f, 0.7f, 1f, 1f);
            // Instantiate remaps this reference to the child's BarrierEffect, so each copied car
            // points at its own shield, not at the prefab's.
            car.AddComponent<Player>().barrier = shield.AddComponent<BarrierEffect>();
            manager.playerPrefabs.Add(Host.Prefab(car));
        }
        manager.gameEnded = true;

        Loader loader = new GameObject("Loader").AddComponent<Loader>();
        // The manager becomes a prefab only after all its fields are set; a copy keeps these
        // prefab references as they are, since they lie outside the cloned tree.
        loader.gameManager = Host.Prefab(manager.gameObject);
        loader.purchaseManager = Host.Prefab(new GameObject("PurchaseManager"));
        // Added after the object has left the scene, so it runs only in copies.
        loader.purchaseManager.AddComponent<PurchaseManager>();
    }

    /// <summary>
    /// Parents the new object so that its activeInHierarchy follows the parent; hiding a panel
    /// hides every button under it, which Click relies on.
    /// </summary>
    static GameObject Child(GameObject parent, string name)
    {
        var child = new GameObject(name);
        child.transform.SetParent(parent.transform);
        return child;
    }

    static TextMeshProUGUI Text(GameObject parent, string name) => Child(parent, name).AddComponent<TextMeshProUGUI>();

    /// <summary>
    /// Each body is tagged with its name and gets a collider of radius 0.6, so two bodies trigger
    /// once their centres come closer than 1.2.
    /// </summary>
    static GameObject Body(string tag)
    {
        var body = new GameObject(tag) { tag = tag };
        body.AddComponent<Collider2D>().radius = 0.6f;
        body.AddComponent<Detector>();
        return body;
    }

    // A command is a click, a key or a drag; then one frame runs, or as many as `wait` asks for.
    public static void Command(string line)
    {
        // Extra spaces are dropped; a missing or non-numeric second word leaves value at 0, so
        // "wheel" alone lets go of the wheel and "steer" alone centres the axis.
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        float.TryParse(words.ElementAtOrDefault(1), out float value);
        // An empty line gives null, which falls through to a single frame.
        switch (words.FirstOrDefault())
        {
            case "play": Click(menu.startGameMenu, menu.OnClickPlay); break;
            case "shop": Click(menu.startGameMenu, menu.OnClickCarBuyBtn); break;
            case "back": Click(menu.buyCarMenu, menu.OnClickCarBuyScreenBack); break;
            case "page": Click(menu.buyCarMenu, () => shop.hss.GoToScreen((int)value)); break;
            case "buy": Click(shop.unlocked, shop.BuyCar); break;
            case "go": Click(shop.playBtn, shop.OnPlayBtn); break;
            case "freecoin": Click(menu.freeCoin, menu.OnClickCoinAwardBtn); break;
            case "noads": Click(menu.buyNoAdBtn, PurchaseManager.instance.BuyNoAds); break;
            case "leaderboard": Click(menu.startGameMenu, menu.ShowLeaderBoard); break;
            // The axis stays held until the next steer command; input out of range is clamped, so
            // "steer 3" gives 1.
            case "steer": Input.axes["Horizontal"] = Mathf.Clamp(value, -1, 1); break;
            case "wheel": Click(canvas.wheel.gameObject, () => Turn(value)); break;
            // Frame clears pressed keys at its end, so only the frame run at the bottom of this
            // method sees the key.
            case "esc": Input.keysDown.Add(KeyCode.Escape); break;
            // Counts from 1 because the frame at the end of Command is the last one: "wait 1"
            // gives round(1 / 0.02) = 50, so 49 frames here plus that one make 50, one second of
            // game time; "wait 0" runs only the final frame.
            case "wait": for (int i = 1; i < Math.Round(value / Time.deltaTime); i++) Host.Frame(); break;
            case "quit": Application.Quit(); break;
            case null: break;
            default: Console.WriteLine("unknown command"); break;
        }
        // No frame runs once quit is set, so nothing moves after the quit command.
        if (!Host.quit) Host.Frame();
    }

    static void Click(GameObject button, Action click)
    {
        // activeInHierarchy counts the parents too, so a button under a hidden panel is refused.
        if (button.activeInHierarchy) click();
        else Console.WriteLine("that button is not on screen");
    }

    // Drags the wheel's rim from the top, clockwise for positive degrees, and holds it; 0 lets go.
    static void Turn(float degrees)
    {
        Vector2 centre = canvas.wheel.transform.position;
        // The pointer starts 100 units straight above the centre, at angle 90 in Wheel's terms;
        // each call presses there again, so a second turn adds to the angle still held.
        var pointer = new PointerEventData { position = centre + Vector2.up * 100 };
        if (degrees == 0)
        {
            canvas.wheel.OnPointerUp(pointer);
            return;
        }
        canvas.wheel.OnPointerDown(pointer);
        // Moves in steps of at most 10 degrees, so no step nears the 180-degree wrap in
        // DeltaAngle: 45 degrees gives 5 drags of 9 degrees, and the wheel ends at 45, a steering
        // value of 0.5.
        int steps = (int)Math.Ceiling(Math.Abs(degrees) / 10);
        for (int i = 1; i <= steps; i++)
        {
            float angle = degrees * i / steps * Mathf.Deg2Rad;
            pointer.position = centre + new Vector2(Mathf.Sin(angle), Mathf.Cos(angle)) * 100;
            canvas.wheel.OnDrag(pointer);
        }
    }

    /// <summary>
    /// Describes the screen by which panel is active, checking the game UI first, then the shop,
    /// and otherwise the menu.
    /// </summary>
    public static string Status()
    {
        GameUIScript ui = canvas.gameUI;
        if (ui.gameObject.activeSelf)
        {
            string status = "game: score " + ui.score.text + ", coins " + ui.coin.text + (ui.addPoint.gameObject.activeSelf ? ", " + ui.addPoint.text : "");
            // FindWithTag looks only at active objects in the scene, so prefabs never match and
            // this finds the first live car.
            GameObject car = GameObject.FindWithTag("Player");
            if (car != null)
                status += ", car at " + Place(car) + " heading " + car.GetComponent<Rigidbody2D>().rotation.ToString("0")
                    + (car.GetComponent<Player>().barrier.GetComponent<SpriteRenderer>().enabled ? ", shield on" : "");
            // Destroyed cops compare equal to null through Object's == operator, so they drop out
            // of the count even while they are still listed.
            status += ", cops " + GameManager.instance.enemyList.Count(enemy => enemy != null);
            GameObject coin = GameObject.FindWithTag("Coin"), barrier = GameObject.FindWithTag("Barrier");
            return status + (coin != null ? ", coin at " + Place(coin) : "") + (barrier != null ? ", shield pickup at " + Place(barrier) : "");
        }
        // The shop line lists only the buttons and the price now shown; CurrentPage is the index
        // of the car on screen.
        if (menu.buyCarMenu.activeSelf)
            return "shop: car " + shop.hss.CurrentPage + (shop.playBtn.activeSelf ? ", Play" : "") + (shop.unlocked.activeSelf ? ", Buy" : "")
                + (shop.locked.activeSelf ? ", locked" : "") + (shop.price.activeSelf ? " " + shop.price.GetComponent<TextMeshProUGUI>().text : "") + ", coins " + menu.coin.text;
        return "menu: high score " + menu.highScore.text + ", score " + menu.score.text + ", coins " + menu.coin.text
            + (menu.freeCoin.activeSelf ? ", [free coin]" : "") + (menu.buyNoAdBtn.activeSelf ? ", [no ads]" : "");
    }

    static string Place(GameObject go) => "(" + go.transform.position.x.ToString("0.0") + ", " + go.transform.position.y.ToString("0.0") + ")";
}
