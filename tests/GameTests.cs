/*
 * The tests play the game through Example.Line, one frame per call, and check the status line it
 * returns and the names of the clips the Player's audio sources last played. Load asks for a scene
 * and runs two zero-length frames: the first builds the scene, the second sends Awake, Start and
 * the first Update. Play gives every line a 0.3-second frame, longer than the 0.2-second clips, so
 * a clip never lasts into the next line. Frames, input and scenes live in static state shared by
 * all tests, so parallel runs are turned off.
 */
using UnityEditor;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// The game's scripts, played through the example's scenes frame by frame.
public class GameTests
{
    // Scene n afresh, as loading it does, with its first frame run.
    public static Player Load(int scene)
    {
        // Set again because an earlier test may have ended play; going from false to true sends no
        // OnApplicationQuit.
        EditorApplication.isPlaying = true;
        // The gyro rate is static and would otherwise carry over from an earlier test.
        Input.gyro.rotationRateUnbiased = default;
        SceneManager.LoadScene(scene);
        Example.Line(null, 0);
        Example.Line(null, 0);
        return Example.player;
    }

    // Each line in a frame long enough for the clip it plays (0.2 s) to end; gives the last status line.
    public static string Play(params string[] lines)
    {
        string status = null;
        foreach (var line in lines) status = Example.Line(line, 0.3f);
        return status;
    }

    /// <summary>
    /// Each W bumps into the wall above the start at (3, -4) and costs one health, taking 5 down to
    /// 0; an empty frame follows.
    /// </summary>
    static string GameOver() => Play("W", "W", "W", "W", "W", null);

    [Fact]
    public void WalkingMovesOnFreeCellsAndHurtsOnWalls()
    {
        var player = Load(1);
        // S, D, W and A walk a small square of free cells around the start, each step keeping
        // health 5 and playing a footstep clip.
        foreach (var (key, at) in new[] { ("S", "(3, -6)"), ("D", "(4, -6)"), ("W", "(4, -5)"), ("A", "(3, -5)") })
        {
            Assert.Contains("player " + at + " angle 0, HEALTH : 5", Play(key));
            Assert.StartsWith("footStep", player.playerAudio.clip.name);
        }
        Assert.Contains("player (3, -5) angle 0, HEALTH : 4", Play("W"));
        Assert.StartsWith("hitWall", player.playerAudio.clip.name);
        Assert.Contains("player (3, -5) angle 0, HEALTH : 4", Play("E"));
    }

    [Fact]
    public void TurningAndSteppingFollowTheWayThePlayerFaces()
    {
        Load(1);
        // T adds 90 degrees and Y takes 90 away, wrapping into [0, 360); Fire1 steps the way the
        // player faces (up at 0, left at 90, down at 180, right at 270), and into the wall at (3,
        // -4) it costs one health instead.
        foreach (var (key, status) in new[]
        {
            ("T", "(3, -5) angle 90"), ("Fire1", "(2, -5) angle 90"), ("T", "angle 180"), ("Fire1", "(2, -6) angle 180"),
            ("Y", "angle 90"), ("Y", "(2, -6) angle 0"), ("Y", "angle 270"), ("Fire1", "(3, -6) angle 270"),
            ("T", "angle 0"), ("Fire1", "(3, -5) angle 0, HEALTH : 5"), ("Fire1", "(3, -5) angle 0, HEALTH : 4"),
        })
            Assert.Contains(status, Play(key));
    }

    [Fact]
    public void EchoClipTellsHowFarTheWallAheadIs()
    {
        var player = Load(1);
        // Each R plays a clip by how far the wall ahead is: facing up from (3, -5) it is 1 cell
        // away, left 2, down 3, right 4, and up again from (4, -5) after D it is 5.
        foreach (var (keys, clip) in new[] { ("R", "closeWall"), ("T R", "nearWall"), ("T R", "medWall"), ("T R", "farWall"), ("T D R", "sentTowall") })
        {
            Play(keys.Split(' '));
            Assert.Equal(clip, player.playerAudio.clip.name);
        }
    }

    [Fact]
    public void GameOverWhenHealthIsGone()
    {
        var player = Load(1);
        Assert.EndsWith("HEALTH : 0; menus: game over", GameOver());
        Assert.Equal("dead", player.soundEffects.clip.name);
        // After game over, D no longer moves the player.
        Assert.Contains("player (3, -5)", Play("D", null, null, null));
        Assert.False(player.backgroundSource.isPlaying);
        Assert.False(player.playerAudio.isPlaying);
        Example.Line(null, 30);
        Assert.True(player.soundEffects.loop && player.soundEffects.isPlaying);
        Assert.Equal("dead", player.soundEffects.clip.name);
    }

    [Fact]
    public void VictoryOnTheExit()
    {
        var player = Load(1);
        // D, four W and four D lead from (3, -5) through (4, -1) to the exit at (8, -1).
        Assert.EndsWith("(8, -1) angle 0, HEALTH : 5; menus: victory", Play("D", "W", "W", "W", "W", "D", "D", "D", "D"));
        Assert.Contains("player (8, -1)", Play("A", null, null, null));
        Assert.False(player.backgroundSource.isPlaying);
        Example.Line(null, 30);
        Assert.True(player.soundEffects.loop && player.soundEffects.isPlaying);
        Assert.Equal("victory", player.soundEffects.clip.name);
    }

    [Fact]
    public void AmbientSoundsPlayEveryTwentyAndThirtySeconds()
    {
        var player = Load(1);
        Example.Line(null, 20);
        Assert.StartsWith("instans", player.soundEffects.clip.name);
        Example.Line(null, 10);
        Assert.StartsWith("ambiance", player.soundEffects.clip.name);
    }

    [Fact]
    public void CameraFollowsOnceThePlayersClipEnds()
    {
        Load(1);
        // Camera is player plus offset: (3, -5) + (1, 1, -10) = (4, -4, -10); it stays there after
        // D until the 0.2-second footstep clip has ended.
        Assert.Contains("camera (4, -4, -10)", Example.Line(null, 0));
        Assert.Contains("camera (4, -4, -10), player (4, -5)", Example.Line("D", 0.1f));
        Assert.Contains("camera (5, -4, -10)", Example.Line(null, 0.2f));
    }

    [Fact]
    public void ButtonsLoadScenes()
    {
        Load(0);
        Assert.StartsWith("scene 1,", Play("nextLevel"));
        GameOver();
        Assert.EndsWith("player (3, -5) angle 0, HEALTH : 5; menus: control panel", Play("restart"));
        GameOver();
        Assert.StartsWith("scene 3,", Play("LoadByIndex 3"));
        GameOver();
        Assert.Equal("scene 0; menus: main menu", Play("nextLevel"));
    }

    [Fact]
    public void QuitStopsPlay()
    {
        Load(0);
        Play("Quit");
        Assert.False(EditorApplication.isPlaying);
    }

    [Fact]
    public void GyroTurnsThePlayerEachFrame()
    {
        Load(1);
        Assert.Contains("angle 5,", Example.Line("gyro 5", 0.1f));
        Assert.Contains("angle 10,", Example.Line(null, 0.1f));
        // The rate stays set between lines, so the empty line turns 5 more; -15 then takes 10 to
        // 355.
        Assert.Contains("angle 355,", Example.Line("gyro -15", 0.1f));
    }
}
