using UnityEngine;

/// <summary>
/// Inside this project, "Camera" means this class, because a declared type takes precedence over
/// the UnityEngine import.
/// </summary>
public class Camera : MonoBehaviour
{
    public GameObject player;
    public Vector3 offset;
    Camera cam;

    // Start is called before the first frame update
    void Start()
    {
        cam = GetComponent<Camera>();
    }

    // Update is called once per frame
    void Update()
    {
        // The camera holds still while the player's action sound plays and catches up once it
        // ends.
        if (!player.GetComponent<Player>().playerAudio.isPlaying)
        {
            // z is fixed at -10 so the camera stays in front of the 2D scene.
            transform.position = new Vector3(player.transform.position.x + offset.x, player.transform.position.y + offset.y, -10);
        }
    }
}
