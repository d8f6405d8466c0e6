/*
 * Wraps Unity's SceneManager to load scenes by enum and report the active scene's name.
 */
using UnityEngine.SceneManagement;

public class SceneControl
{
    public enum SceneName
    {
        Start,
        Main,
        Battle,
        Main2,

        Null = 100
    }

    public string GetCurrentScene()
    {
        return SceneManager.GetActiveScene().name;
    }

    public void LoadScene(SceneName targetScene)
    {
        UnityEngine.Debug.Log("load scene"+targetScene);
        // Loads by member name, so each scene's name must match its enum member.
        SceneManager.LoadScene(targetScene.ToString());
    }
 
    
}
