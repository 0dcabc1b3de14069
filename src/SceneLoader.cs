/*
 * Loads a scene by name through SceneManager, replacing the scenes currently loaded.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class SceneLoader : MonoBehaviour
{
   public void LoadScene(string sceneName)
   {
     SceneManager.LoadScene(sceneName);
   }
}
