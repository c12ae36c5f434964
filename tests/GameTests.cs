// One test per game feature, on the example's scenes; one class, so tests never run at once.
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class GameTests
{
    /// <summary>
    /// xUnit creates a new GameTests for each test, so each test starts on a freshly loaded Game
    /// scene after one frame.
    /// </summary>
    readonly GameManager game = Load("Game");
    /// <summary>
    /// Captured once, so an enemy destroyed later compares equal to null through these references.
    /// </summary>
    readonly enemy[] enemies = All<enemy>();

    static T[] All<T>() where T : Component => Object.FindObjectsOfType<T>();

    static void Run(float seconds) => Scenes.Run(seconds);

    static void Move(MonoBehaviour script, float x) => script.transform.position = new Vector3(x, 0.4f, 0);

    /// <summary>
    /// Removing every enemy keeps timing tests free of damage to towers or the wall.
    /// </summary>
    static void NoEnemies() => System.Array.ForEach(All<enemy>(), e => Object.Destroy(e.gameObject));

    static GameManager Load(string scene)
    {
        Scenes.Register();
        SceneManager.LoadScene(scene);
        // One frame makes Start run on each object before the test begins.
        Run(0.1f);
        return GameManager.gManager;
    }

    static string Log(System.Action action)
    {
        System.IO.StringWriter log = new();
        // Captures only what the action writes, trimmed, so an assertion can compare a single line
        // such as "QUIT!".
        System.Console.SetOut(log);
        action();
        return log.ToString().Trim();
    }

    // Tower button b (none if -1), then a click on tile t.
    static TowerController Place(int t, int b = 0)
    {
        // With b = -1 there is no button, so the click is made with nothing selected.
        All<TowerSelection>().ElementAtOrDefault(b)?.selectTower();
        tileBehavior tile = All<tileBehavior>()[t];
        Engine.hover = tile.gameObject;
        Input.down.Add(0);
        Run(0.1f);
        // Null when the click left the tile without a tower.
        return tile.tower?.GetComponent<TowerController>();
    }

    // Waits for a bullet, 2 s at most.
    static Projectile Shot()
    {
        // At most 20 frames of 0.1 s. Single throws if no bullet, or more than one, exists by
        // then.
        for (int i = 0; i < 20 && All<Projectile>().Length == 0; i++)
        {
            Run(0.1f);
        }
        return All<Projectile>().Single();
    }

    [Fact]
    public void PlayLoadsTheNextScene()
    {
        Load("Menu");
        All<MainMenu>()[0].PlayGame();
        Assert.Equal("Game", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void RestartAfterGameOverRunsAFreshGame()
    {
        game.payCandy(20);
        Object.Destroy(enemies[0].gameObject);
        game.GameOver();
        All<MainMenu>()[0].RestartGame();
        Run(1);
        // Paying 20 left 40, so 60 after the restart shows fresh state.
        Assert.Equal(60, GameManager.gManager.candyScore);
        // The new enemies start at x ≥ 7, so after 1 s the first one has walked past 7.
        Assert.True(All<enemy>()[0].transform.position.x < 7);
    }

    [Fact]
    public void QuitLogsAndQuits()
    {
        bool quit = false;
        Application.quitting += () => quit = true;
        Assert.Equal("QUIT!", Log(All<MainMenu>()[0].QuitGame));
        Assert.True(quit);
    }

    [Fact]
    public void SetVolumeLogsIt()
    {
        Load("Menu");
        Assert.Equal("0.5", Log(() => All<OptionsMenu>()[0].SetVolume(0.5f)));
    }

    [Fact]
    public void CandyComesEveryCandyTimer()
    {
        Assert.Equal("60", game.scoreText.text);
        NoEnemies();
        // Start ran at t = 0.1, so the first candy is due at 5.1. At t = 5.0 the score is still
        // 60, at 5.2 it is 70, and at 10.2 it is 80.
        Run(4.9f);
        Assert.Equal(60, game.candyScore);
        Run(0.2f);
        Assert.Equal("70", game.scoreText.text);
        Run(5);
        Assert.Equal(80, game.candyScore);
    }

    [Fact]
    public void SelectKeepsTheLastAffordableTower()
    {
        TowerSelection[] buttons = All<TowerSelection>();
        buttons[1].selectTower();
        // Button 2 costs 75, more than the starting 60.
        Assert.Equal("Not enough money!", Log(buttons[2].selectTower));
        Assert.Same(buttons[1].selectedUnit, game.towerPrefabSelection);
        // A score equal to the price is enough.
        game.candyScore = 75;
        buttons[2].selectTower();
        Assert.Equal(75, game.price);
    }

    [Fact]
    public void HoverLightsNonzeroTilesUntilTheCursorLeaves()
    {
        SpriteRenderer[] tiles = All<SpriteRenderer>();
        foreach (SpriteRenderer hover in new[] { tiles[0], tiles[1], null })
        {
            Engine.hover = hover?.gameObject;
            Run(0.1f);
            // Tile 1 is lit only while hovered. Tile 0 never lights.
            Assert.Equal(hover == tiles[1] ? "lit tile" : "tile", tiles[1].sprite.name);
            Assert.Equal("tile", tiles[0].sprite.name);
        }
    }

    [Fact]
    public void ClickPlacesAPaidTowerOnAFreeTile()
    {
        Assert.Equal(new Vector3(3, 0.4f, 0), Place(3).transform.position);
        Assert.Null(game.towerPrefabSelection);
        Assert.Null(Place(4, -1));
        // The first call hits an occupied tile and the second hits tile 0. Neither places a tower,
        // and only the first placement was charged: 60 - 25 = 35.
        Place(3);
        Place(0);
        Assert.Single(All<TowerController>());
        Assert.Equal(35, game.candyScore);
    }

    [Fact]
    public void TowerFiresAtTheFirstEnemyOncePerAttackSpeed()
    {
        TowerController tower = Place(1);
        playerWall wall = All<playerWall>()[0];
        // With the wall at x = 2, right of the tower at x = 1, no bullet comes in 1.6 s.
        Move(wall, 2);
        Run(1.6f);
        Assert.Empty(All<Projectile>());
        Move(wall, -1);
        Assert.Equal(tower.bulletPoint.transform.position, Shot().transform.position);
        // The next bullet is not due within 1.4 s because attackSpeed is 1.5.
        Run(1.4f);
        Assert.Empty(All<Projectile>());
        Shot();
        Run(1);
        NoEnemies();
        Run(2);
        Assert.Empty(All<Projectile>());
    }

    [Fact]
    public void BulletFliesRightAndHurtsOneEnemy()
    {
        // Both enemies at the same x, but the bullet hurts one: 2 + 2 - 1 = 3.
        Move(enemies[1], enemies[0].transform.position.x);
        Place(2);
        Projectile bullet = Shot();
        float x = bullet.transform.position.x;
        Run(0.1f);
        Assert.True(bullet.transform.position.x > x);
        Run(1);
        Assert.True(bullet == null);
        Assert.Equal(3, enemies[0].health + enemies[1].health);
    }

    [Fact]
    public void EnemyWalksLeftThenDiesInPlace()
    {
        enemy walker = enemies[0];
        Place(1);
        float x = walker.transform.position.x - walker.speed;
        Run(1);
        walker.takeDamage(walker.health);
        // A dying enemy stays where it was hit and is destroyed about 2 s later.
        Run(1.9f);
        Assert.Equal(x, walker.transform.position.x, 3);
        Assert.Equal(0, walker.health);
        Assert.True(walker.transform.GetChild(1).gameObject.activeSelf);
        Run(0.2f);
        Assert.True(walker == null);
    }

    [Fact]
    public void EnemiesBreakATowerAndFreeItsTile()
    {
        TowerController tower = Place(5);
        Move(enemies[0], 5.5f);
        Run(0.1f);
        // Tower 0 has maxHealth 2, so one hit leaves 1.
        Assert.Equal(tower.maxHealth - enemies[0].dmg, tower.health);
        Move(enemies[1], 5.5f);
        Run(1);
        // The second enemy breaks the tower, and the freed tile takes a new one.
        Assert.True(tower == null);
        Assert.True(Place(5) != null);
    }

    [Fact]
    public void EnemiesBreakTheWallAndThoseThatPassGo()
    {
        playerWall wall = All<playerWall>()[0];
        // At x = -0.7 the enemy overlaps the wall at -1: the gap is 0.3, under the half-size sum
        // of 0.4.
        Move(enemies[0], -0.7f);
        Run(1);
        Assert.Equal(wall.maxHealth - enemies[0].dmg, wall.health);
        Assert.True(enemies[0] == null);
        Move(enemies[1], -0.7f);
        // The second hit breaks the wall, so the next enemy passes and the game ends.
        Run(0.1f);
        Assert.Equal(0, Time.timeScale);
        Assert.False(game.WaveText.activeSelf);
        Assert.True(game.gameOverPanel.activeSelf);
    }

    [Fact]
    public void KeyCWinsAndFreezesTime()
    {
        Input.down.Add(KeyCode.C);
        Run(0.1f);
        Assert.Equal(0, Time.timeScale);
        Assert.False(game.WaveText.activeSelf);
        Assert.True(game.gameWonPanel.activeSelf);
    }
}
