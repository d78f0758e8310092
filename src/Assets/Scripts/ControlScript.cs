/*
 * Wrapper for UI buttons that passes connect, disconnect and calibrate calls to the assigned Merg
 * serial controller.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class ControlScript : MonoBehaviour
{
    public Merg merg;
    public void connect()
    {
        merg.connect();
    }
    public void disconnect()
    {
        merg.disconnect();
    }

    public void calibrate()
    {
        merg.calibrate();
    }
    
}
