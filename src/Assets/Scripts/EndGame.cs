/*
 * Trigger zone that calls Victory on the Player component of whatever enters it.
 */
using UnityEngine;

public class EndGame : MonoBehaviour
{
    private void OnTriggerEnter2D(Collider2D other) {
        other.gameObject.GetComponent<Player>().Victory();
        Debug.Log("VICTORY");
    }
}
