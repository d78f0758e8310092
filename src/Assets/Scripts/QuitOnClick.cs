using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEditor;

public class QuitOnClick : MonoBehaviour
{
  
    public void Quit()
    {
#if UNITY_EDITOR
        UnityEditor.EditorApplication.isPlaying = false;
#endif
        
        }
 }
