/*
 * Scene-switching handlers for buttons: load a given build index, reload the active scene, or
 * advance to the next one.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
public class LoadSceneOnClick : MonoBehaviour
{
    public void LoadByIndex(int sceneIndex)
    {
        SceneManager.LoadScene(sceneIndex);
    }

    public void nextLevel(){
        
        int currentSceneIndex = SceneManager.GetActiveScene().buildIndex;
        // Build index 3 wraps back to scene 0; from index 2 it loads index 3.
        if(currentSceneIndex == 3)
        {
            SceneManager.LoadScene(0);
        }
        else
        {
            SceneManager.LoadScene(currentSceneIndex +1);
        }
    }

    public void restart(){
        int currentSceneIndex = SceneManager.GetActiveScene().buildIndex;
        SceneManager.LoadScene(currentSceneIndex);
    }
 }
