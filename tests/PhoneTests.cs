/*
 * The tests run a phone process from stubs/phone, wait for the serial port it makes, and write
 * packets to its standard input for Merg to read, then check the player's angle, logged shots and
 * the port's state. Each test gets a fresh instance, whose field initializer loads scene 1;
 * Dispose closes Merg's port and the phone's input and waits for the process to end. Wait fails a
 * test that does not reach its condition within 5 seconds.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Text.RegularExpressions;
using System.Threading;
using UnityEditor;
using Xunit;

// The phone, fed by stubs/phone, reaches Merg through the real serial port.
public class PhoneTests : IDisposable
{
    const string Port = "/dev/cu.Bluetooth-Incoming-Port";
    /// <summary>
    /// xUnit builds a new instance for each test, so each starts from a freshly built maze.
    /// </summary>
    readonly Player player = GameTests.Load(1);
    Merg merg => player.GetComponent<Merg>();
    Process phone;

    static void Wait(Func<bool> done) => Assert.True(SpinWait.SpinUntil(done, 5000));

    void Connect()
    {
        phone = Process.Start(new ProcessStartInfo(Path.Combine(AppContext.BaseDirectory, "../../../../stubs/phone")) { RedirectStandardInput = true });
        Wait(() => File.Exists(Port));
        // One frame with the key x opens the port, as the tests check through IsOpen.
        Example.Line("x", 0.1f);
    }

    // A packet reaches Merg when the next one starts: ">0", of no sensor, follows it.
    void Send(string packet, Func<bool> parsed)
    {
        phone.StandardInput.Write(packet + ">0");
        phone.StandardInput.Flush();
        Wait(parsed);
    }

    public void Dispose()
    {
        merg.sp.Close();
        phone?.StandardInput.Close();
        phone?.WaitForExit(5000);
    }

    [Fact]
    public void ConnectOpensThePortAndReadsOrGoesOnWithoutIt()
    {
        Example.Line("connect", 0.1f);
        Assert.False(merg.sp.IsOpen);
        Assert.Contains("player (4, -5)", GameTests.Play("D"));
        Connect();
        Assert.True(merg.sp.IsOpen);
        Assert.True(merg.serialThread.IsAlive);
    }

    [Fact]
    public void OrientationSteersAndCalibrateSetsStraightAhead()
    {
        Connect();
        // The expected angles fit a turn of minus the reading taken from the last calibration: 30
        // gives 330, after c 50 − 30 gives 340, after calibrate 50 − 50 gives 0.
        Send(">3,1>3,1,30,0,0", () => merg.readyToRotate); // a short packet first is skipped
        Assert.Contains("angle 330,", Example.Line(null, 0.1f));
        Example.Line("c", 0.1f);
        Send(">3,2,50,0,0", () => merg.readyToRotate);
        Assert.Contains("angle 340,", Example.Line(null, 0.1f));
        Example.Line("calibrate", 0.1f);
        Send(">3,3,50,0,0", () => merg.readyToRotate);
        Assert.Contains("angle 0,", Example.Line(null, 0.1f));
    }

    [Fact]
    public void ShakeOverTheThresholdShootsOnceACoolDown()
    {
        var log = new StringWriter();
        // Console output goes to a buffer so shots can be counted as "ITS A WALL" lines.
        Console.SetOut(log);
        Connect();
        // Each row gives an acceleration, a frame length and the shots expected so far: 3 never
        // shoots, while 5 or -5 shoot only when enough frame time has passed since the last shot.
        foreach (var (acceleration, delta, shots) in new[] { (3, 0.25f, 0), (5, 0.25f, 1), (-5, 0.5f, 1), (-5, 0.5f, 2), (5, 0.25f, 2), (5, 0.25f, 3) })
        {
            Send($">10,1,0,{acceleration},0", () => merg.readyToShoot);
            Example.Line(null, delta);
            Assert.Equal(shots, Regex.Matches(log.ToString(), "ITS A WALL").Count);
        }
    }

    [Fact]
    public void DisconnectClosesThePortAndEndsTheReader()
    {
        var log = new StringWriter();
        Console.SetOut(log);
        // Three ways to close: the key z, the disconnect button, and ending play.
        foreach (var close in new Action[] { () => Example.Line("z", 0.1f), () => Example.Line("disconnect", 0.1f), () => EditorApplication.isPlaying = false })
        {
            // The first round starts the phone; later rounds reopen the port with x.
            if (phone == null) Connect(); else Example.Line("x", 0.1f);
            var reader = merg.serialThread;
            Assert.True(merg.sp.IsOpen);
            close();
            Assert.False(merg.sp.IsOpen);
            Assert.True(reader.Join(5000));
        }
        // An exception logged to the console while closing fails the test.
        Assert.DoesNotContain("Exception", log.ToString());
    }
}
