// The game's start: plays the scripts as Unity's editor does in play mode. It builds the scenes' objects
// (scene 0 the main menu, 1 to 3 a maze level), runs frames in real time and gives each line of standard
// input to one frame: the name of a public method (and an int) is a button click, `gyro Z` sets the
// gyro's rate, any other line is a key pressed. After each line it prints a status line.
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEditor;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Example
{
    // # a wall, E the exit, P where the player starts.
    static readonly string[] maze =
    {
        "##########",
        "#.......E#",
        "#........#",
        "#........#",
        "#..#.....#",
        "##.P...#.#",
        "#........#",
        "#........#",
        "##########",
    };

    /// <summary>
    /// Null while scene 0 is up, since Build clears it and only maze scenes set it; Line and the
    /// tests read it.
    /// </summary>
    public static Player player;
    static Camera camera;
    static GameObject[] menus;

    /// <summary>
    /// Build must be registered before Main's first frame, since PlayerLoop.Frame calls buildScene
    /// at the end of any frame in which a load was asked for.
    /// </summary>
    static Example() => PlayerLoop.buildScene = Build;

    public static void Main()
    {
        // LoadScene only records the request: Frame(0) builds scene 0 at its end, and the new
        // components get Awake and Start in the next frame.
        SceneManager.LoadScene(0);
        PlayerLoop.Frame(0);
        var lines = new BlockingCollection<string>();
        // Console.ReadLine blocks, so a background thread reads the input while the main loop
        // keeps running frames; CompleteAdding at the end of input stops the loop.
        new Thread(() =>
        {
            for (string line; (line = Console.ReadLine()) != null;) lines.Add(line);
            lines.CompleteAdding();
        }) { IsBackground = true }.Start();
        var clock = Stopwatch.StartNew();
        while (EditorApplication.isPlaying && !lines.IsCompleted)
        {
            // Waits at most 20 ms, so with no input a frame still runs about every 20 ms, with a
            // null line.
            lines.TryTake(out var line, 20);
            // The delta is wall-clock time less game time, so Time.time keeps up with the real
            // clock: 1.02 s elapsed at game time 1.0 gives a 0.02 s frame.
            string status = Line(line, (float)clock.Elapsed.TotalSeconds - Time.time);
            if (line != null) Console.WriteLine(status);
        }
        // Ending play sends OnApplicationQuit to every component still loaded.
        EditorApplication.isPlaying = false;
    }

    // One frame, with the input of one line (none when null); gives the status line.
    public static string Line(string line, float delta)
    {
        // A null line becomes one empty word, which names no method and is not "gyro".
        string[] words = (line ?? "").Split(' ');
        // Only public instance methods declared by an active component's own class count as
        // buttons, and the first component found wins; a hidden menu therefore takes no clicks.
        var click = PlayerLoop.Active()
            .Select(c => (c, method: c.GetType().GetMethod(words[0], BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly)))
            .FirstOrDefault(b => b.method != null);
        if (words[0] == "gyro")
            Input.gyro.rotationRateUnbiased = new Vector3(0, 0, float.Parse(words[1]));
        else if (click.method != null)
            click.method.Invoke(click.c, words.Skip(1).Select(w => (object)int.Parse(w)).ToArray());
        else
            Input.pressed.Add(line);
        // Scripts see the key during this frame's Update; Frame clears Input.pressed afterwards,
        // so a key lasts one frame.
        PlayerLoop.Frame(delta);

        string status = "scene " + SceneManager.GetActiveScene().buildIndex;
        if (player != null)
        {
            Vector3 p = player.transform.position, c = camera.transform.position;
            status += $", camera ({c.x}, {c.y}, {c.z}), player ({p.x}, {p.y}) angle {player.transform.eulerAngles.z}, {player.score.text}";
        }
        return status + "; menus: " + string.Join(", ", menus.Where(m => m.activeSelf).Select(m => m.name));
    }

    static void Build(int scene)
    {
        player = null;
        if (scene == 0)
        {
            var mainMenu = new GameObject("main menu");
            mainMenu.AddComponent<LoadSceneOnClick>();
            mainMenu.AddComponent<QuitOnClick>();
            menus = new[] { mainMenu };
            return;
        }
        var controlPanel = new GameObject("control panel");
        var control = controlPanel.AddComponent<ControlScript>();
        var body = new GameObject("player");
        player = body.AddComponent<Player>();
        var merg = body.AddComponent<Merg>();
        control.merg = merg;
        merg.player = player;
        body.AddComponent<SpriteRenderer>();
        body.AddComponent<Movement>();
        body.AddComponent<BoxCollider2D>();

        player.test = false;
        player.controlPanel = controlPanel;
        player.gameOverMenu = Menu("game over");
        player.victoryMenu = Menu("victory");
        menus = new[] { controlPanel, player.gameOverMenu, player.victoryMenu };
        player.score = new GameObject("health").AddComponent<Text>();
        player.score.text = "HEALTH : 5";
        player.playerAudio = body.AddComponent<AudioSource>();
        player.soundEffects = body.AddComponent<AudioSource>();
        player.backgroundSource = body.AddComponent<AudioSource>();
        // Every public AudioClip field of Player gets a 0.2-second clip named after the field, so
        // the clip that last played can be told by its name.
        foreach (var field in typeof(Player).GetFields().Where(f => f.FieldType == typeof(AudioClip)))
            field.SetValue(player, new AudioClip { name = field.Name, length = 0.2f });
        // The background clip loops, so its isPlaying stays true until Stop is called.
        player.backgroundSource.clip = player.backgroundMusic;
        player.backgroundSource.loop = true;
        player.backgroundSource.Play();

        camera = new GameObject("camera").AddComponent<Camera>();
        camera.player = body;
        camera.offset = new Vector3(1, 1, -10);

        for (int row = 0; row < maze.Length; row++)
            for (int column = 0; column < maze[row].Length; column++)
            {
                var position = new Vector3(column, -row);
                char cell = maze[row][column];
                if (cell == 'P')
                    body.transform.position = position;
                // '.' and 'P' cells get no object; 'P' only places the player.
                if (cell != '#' && cell != 'E')
                    continue;
                var block = new GameObject(cell == '#' ? "wall" : "exit");
                block.transform.position = position;
                // The exit is a trigger: Physics2D.Raycast skips it, and the player's box
                // overlapping it sends OnTriggerEnter2D to EndGame.
                block.AddComponent<BoxCollider2D>().isTrigger = cell == 'E';
                if (cell == 'E')
                    block.AddComponent<EndGame>();
            }
    }

    static GameObject Menu(string name)
    {
        var menu = new GameObject(name);
        menu.AddComponent<LoadSceneOnClick>();
        // While inactive, a menu gets no Update and Line finds none of its click methods.
        menu.SetActive(false);
        return menu;
    }
}
