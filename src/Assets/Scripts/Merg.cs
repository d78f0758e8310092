/*
 * Reads orientation and linear-acceleration packets from a serial port on a background thread and
 * turns them into rotation of this object and player shots. recData runs on that thread and uses
 * parseValues to fill rotateX, shootX and the readyTo flags. Update, on the main thread, consumes
 * those flags through rotateObj and shoot. connect must run before data arrives, and disconnect
 * closes the port and aborts the thread.
 */
using System.Collections.Generic;
using System.IO.Ports;
using System.Threading;
using UnityEngine;

public class Merg : MonoBehaviour
{
    public SerialPort sp;
    public Thread serialThread;
    public float rotateX;

    public float y;
    public float z;
    public float calibration;
    public float sensor;
    public float shootX = 0f;
    public SpriteRenderer spr;
    /// <summary>
    /// Set after a shot and cleared by Update once timeLeft counts down, so only the first reading
    /// over the threshold in that window fires.
    /// </summary>
    public bool hit = false;
    public float shootingThreshHold = 4f;
    /// <summary>
    /// The first cooldown uses this 1 s; later ones reset to TIME_LEFT.
    /// </summary>
    public float timeLeft = 1f;

    public bool readyToShoot = false;
    public bool readyToRotate = false;

    public Player player;

    public int LINEAR_ACC = 10;
    public int ORIENT = 3;
    public float TIME_LEFT = 0.5f;

    // Start is called before the first frame update
    void Start()
    {
        spr = GetComponent<SpriteRenderer>();
        sp = new SerialPort("/dev/cu.Bluetooth-Incoming-Port", 9600);

    }

    public void parseValues(string packet)
    {
        string[] values = packet.Split(',');
        // The first character is dropped because recData leaves the previous packet's terminator
        // byte at the start of each later packet. For example, fields [terminator+"3", x, "45"]
        // give sensor 3 (ORIENT) and rotateX 45.
        string sensorText = values[0].Remove(0, 1);
        sensor = float.Parse(sensorText);
        if (sensor == ORIENT)
        {
            rotateX = float.Parse(values[2]);
            readyToRotate = true;
        }
        if (sensor == LINEAR_ACC)
        {
            shootX = float.Parse(values[3]);
            readyToShoot = true;
        }
    }

    void rotateObj(float val)
    {

        // Calibration offsets the reading so the calibrated pose shows as 0; rotateX 45 with
        // calibration 10 gives z = -35.
        transform.localEulerAngles = new Vector3(0, 0, -val + calibration);
        readyToRotate = false;
    }

    public void shoot(float val)
    {
        // Uses the absolute value, so acceleration past 4 in either direction counts.
        if (System.Math.Abs(val) > shootingThreshHold && !hit)
        {
            player.PlayerShoot();
            hit = true;
        }
        else
        {
            spr.color = Color.white;
        }

        readyToShoot = false;
    }

    public void recData()
    {
        if (sp != null)
        {
            if (sp.IsOpen)
            {
                byte first;
                string text = "";
                try
                {
                    first = (byte)sp.ReadByte();
                    
                    // Byte 255 ends reading and byte 62 closes a packet; a packet that fails to
                    // parse is logged without stopping the loop.
                    while (first != 255)
                    {
                        text += (char)first;
                        first = (byte)sp.ReadByte();
                        if (first == 62)
                        {
                            try
                            {
                                parseValues(text);
                            }
                            catch (System.SystemException e)
                            {
                                Debug.Log("Error reading = " + e.Message);
                            }
                            text = "";
                        }
                    }
                }
                catch (System.SystemException e)
                {
                    // Any read error, such as a timeout or a closed port, ends this thread's loop.
                    Debug.Log("Error reading = " + e.Message);
                }
            }
        }

    }

    public void calibrate()
    {
        calibration = rotateX;
    }

    public void connect()
    {
        Debug.Log("Connection started");
        try
        {
            sp.Open();
            // Port settings are applied after Open and before the reading thread starts.
            sp.ReadTimeout = 1000000;
            sp.Handshake = Handshake.None;
            serialThread = new Thread(recData);
            serialThread.Start();
            Debug.Log("Port Opened!");
        }
        catch (System.SystemException e)
        {
            Debug.Log("Error opening = " + e.Message);
        }

    }
    public void disconnect()
    {
        try
        {
            sp.Close();
            // If connect never succeeded, serialThread may be null; the resulting exception is
            // caught and logged here.
            serialThread.Abort();
            Debug.Log("Connection closed!");
        }
        catch (System.SystemException e)
        {
            Debug.Log("Error opening = " + e.Message);
        }

    }

    void OnApplicationQuit()
    {
        disconnect();
    }

    // Update is called once per frame
    void Update()
    {
        if (hit)
        {
            timeLeft -= Time.deltaTime;
            if (timeLeft <= 0)
            {
                hit = false;
                timeLeft = TIME_LEFT;
            }
        }

        if (Input.GetKeyDown("x"))
        {
            Debug.Log("Connection establishing...");
            connect();
        }

        if (Input.GetKeyDown("c"))
        {
            Debug.Log("Calibrating...");
            calibrate();
        }

         if (Input.GetKeyDown("z"))
        {
            Debug.Log("Closing the connection...");
            disconnect();
        }

        // Flags set by the reading thread are consumed here on the main thread, where the
        // transform and Player calls run.
        if (readyToRotate)
        {
            rotateObj(rotateX);
        }
        if (readyToShoot)
        {
            shoot(shootX);
        }

    }



}
