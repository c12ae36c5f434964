// The example host: builds the scenes in code, turns commands into input, steps frames, prints status.
using System;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;

// Scenes.Register has to run before LoadScene, because LoadScene looks up the scene to build in
// SceneManager.scenes. Build index 0 is "Menu", so the host starts on the menu.
Scenes.Register();
bool quit = false;
// Once quitting is raised, the loop test below stops before another command is read.
Application.quitting += () => quit = true;
SceneManager.LoadScene(0);
string line;
while (!quit && (line = Console.ReadLine()) != null)
{
    string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
    // The argument is set only when the line has exactly two words. "volume 0.5 x" gives a null
    // argument, its TryParse fails, and the usage line is printed.
    string arg = words.Length == 2 ? words[1] : null;
    // One 0.1 s frame by default. "wait S" overwrites this through the TryParse out parameter.
    float seconds = 0.1f;
    // First() throws if no MainMenu exists. Both scenes build one: "menu" in Menu and "panel
    // buttons" in Game.
    MainMenu menu = All<MainMenu>().First();
    // Only the Menu scene builds an OptionsMenu, so "play" and "volume" fall to the usage line in
    // Game.
    OptionsMenu options = All<OptionsMenu>().FirstOrDefault();
    // A missing or non-numeric argument gives -1, and ElementAtOrDefault(-1) returns null. Indexes
    // follow the order in which objects were created.
    int n = int.TryParse(arg, out int number) ? number : -1;
    TowerSelection button = All<TowerSelection>().ElementAtOrDefault(n);
    tileBehavior tile = All<tileBehavior>().ElementAtOrDefault(n);
    switch (words.FirstOrDefault())
    {
        case "play" when options != null: menu.PlayGame(); break;
        case "restart": menu.RestartGame(); break;
        case "quit": menu.QuitGame(); break;
        case "volume" when options != null && float.TryParse(arg, out float volume): options.SetVolume(volume); break;
        case "select" when button != null: button.selectTower(); break;
        // With "hover none" tile is null, so the cursor is cleared.
        case "hover" when tile != null || arg == "none": Engine.hover = tile?.gameObject; break;
        // Mouse button 0 is stored as an int and stays down for one step only.
        case "click": Input.down.Add(0); break;
        // Enum.TryParse also accepts numeric strings, so "key 5" yields an undefined KeyCode
        // value.
        case "key" when Enum.TryParse(arg, out KeyCode key): Input.down.Add(key); break;
        case "wait" when float.TryParse(arg, out seconds): break;
        default:
            Console.WriteLine("usage: play | restart | quit | volume V | select N | hover N | hover none | click | key C | wait S");
            // Skips the frame step and the status line.
            continue;
    }
    // The frame count is seconds / 0.1, rounded. "wait 1" gives 10 frames, and "wait 0.04" gives
    // 0.
    Scenes.Run(seconds);
    Console.WriteLine(Status());
}

string Status()
{
    string status = SceneManager.GetActiveScene().name + " t=" + Time.time.ToString("0.0");
    foreach (GameManager game in All<GameManager>())
    {
        // One segment per GameManager, so the Menu scene prints only the name and time.
        status += " | candy " + game.scoreText.text + " | won " + On(game.gameWonPanel) + ", over " + On(game.gameOverPanel)
            + ", wave " + On(game.WaveText) + " | selected " + (game.towerPrefabSelection?.name ?? "none");
    }
    // Lit tiles are found by sprite name, and that name is given only to the litTile sprite built
    // in Game.
    return status
        + string.Concat(All<SpriteRenderer>().Where(r => r.sprite.name == "lit tile").Select(r => " | " + r.gameObject.name + " lit"))
        + string.Concat(All<TowerController>().Select(t => " | " + t.gameObject.name + " at " + t.transform.position + " hp " + t.health))
        + string.Concat(All<enemy>().Select(e => " | " + e.gameObject.name + " at " + e.transform.position + (e.health > 0 ? " hp " + e.health : " dying")))
        + string.Concat(All<Projectile>().Select(p => " | bullet at " + p.transform.position))
        + string.Concat(All<playerWall>().Select(w => " | wall hp " + w.health));
}

T[] All<T>() where T : Component => UnityEngine.Object.FindObjectsOfType<T>();

string On(GameObject panel) => panel.activeSelf ? "on" : "off";

public static class Scenes
{
    /// <summary>
    /// Array order is the build index: Menu is 0 and Game is 1.
    /// </summary>
    public static void Register() => SceneManager.scenes = new (string, Action)[] { ("Menu", Menu), ("Game", Game) };

    public static void Run(float seconds)
    {
        for (int i = 0; i < Math.Round(seconds / 0.1f); i++)
        {
            Engine.Step(0.1f);
        }
    }

    static void Menu()
    {
        GameObject menu = new GameObject("menu");
        menu.AddComponent<MainMenu>();
        menu.AddComponent<OptionsMenu>();
    }

    static void Game()
    {
        GameManager manager = new GameObject("game manager").AddComponent<GameManager>();
        // The tests expect 10 candy every 5 seconds from these values.
        manager.candyTimer = 5;
        manager.candyAdd = 10;
        manager.scoreText = new GameObject("score").AddComponent<TextMeshProUGUI>();
        manager.scoreText.text = "Candy";
        manager.WaveText = new GameObject("wave text");
        // Both panels start hidden, so Status reports them as off until the game ends.
        manager.gameWonPanel = new GameObject("won panel") { activeSelf = false };
        manager.gameOverPanel = new GameObject("over panel") { activeSelf = false };
        // Gives the Game scene the MainMenu that the host's restart and quit commands use.
        new GameObject("panel buttons").AddComponent<MainMenu>();

        // Prefab takes the bullet out of the scene, so it only serves as the template that towers
        // instantiate.
        GameObject bullet = Box("bullet", "Untagged", 0, 0, 0.2f);
        Projectile projectile = bullet.AddComponent<Projectile>();
        projectile.bulletSpeed = 5;
        projectile.damage = 1;
        Engine.Prefab(bullet);
        for (int i = 0; i < 3; i++)
        {
            GameObject tower = Box("tower " + i, "Tower", 0, 0, 0.6f);
            TowerController controller = tower.AddComponent<TowerController>();
            // Maximum health is 2, 3 and 4 for towers 0 to 2, and prices are 25, 50 and 75.
            controller.maxHealth = 2 + i;
            controller.attackSpeed = 1.5f;
            controller.bulletPrefab = bullet;
            controller.bulletPoint = new GameObject("bullet point");
            controller.bulletPoint.transform.SetParent(tower.transform);
            // The tower sits at the origin, so this puts the bullet point 0.5 to its right.
            // Instantiate moves children with the root, so a placed tower keeps that offset.
            controller.bulletPoint.transform.position = new Vector3(0.5f, 0, 0);
            Engine.Prefab(tower);
            TowerSelection button = new GameObject("tower button " + i).AddComponent<TowerSelection>();
            button.selectedUnit = tower;
            button.price = 25 + 25 * i;
        }

        Sprite tile = new Sprite { name = "tile" }, litTile = new Sprite { name = "lit tile" };
        for (int i = 0; i < 6; i++)
        {
            // Six tiles at x = 0 to 5, each 1 wide, touching end to end.
            GameObject lane = Box("tile " + i, "playerTiles", i, -0.5f, 1);
            lane.AddComponent<SpriteRenderer>().sprite = tile;
            tileBehavior behavior = lane.AddComponent<tileBehavior>();
            behavior.id = i;
            behavior.tile = tile;
            behavior.litTile = litTile;
        }
        // The wall stands at x = -1, left of every tile.
        Box("wall", "playerWall", -1, 0.4f, 0.2f).AddComponent<playerWall>().maxHealth = 2;
        for (int i = 0; i < 5; i++)
        {
            // Enemies start at x = 7, 9, 11, 13 and 15, right of the tiles.
            GameObject body = Box("enemy " + i, "Enemy", 7 + 2 * i, 0.4f, 0.6f);
            enemy walker = body.AddComponent<enemy>();
            walker.speed = 1;
            walker.maxHealth = 2;
            walker.dmg = 1;
            new GameObject("model").transform.SetParent(body.transform);
            // Child 1 is the inactive dead model, which the tests expect to switch on when an
            // enemy dies.
            new GameObject("dead model") { activeSelf = false }.transform.SetParent(body.transform);
        }
    }

    // An object with a cube collider on the lane: x along it, y up.
    static GameObject Box(string name, string tag, float x, float y, float size)
    {
        GameObject box = new GameObject(name) { tag = tag };
        box.transform.position = new Vector3(x, y, 0);
        // A cube of the given edge length, which the frame step uses for box overlap checks.
        box.AddComponent<Collider>().size = new Vector3(size, size, size);
        return box;
    }
}
