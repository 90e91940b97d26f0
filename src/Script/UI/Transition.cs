/*
 * Scene change: LoadLevel loads the named scene through SceneManager.LoadScene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// 场景切换
/// </summary>
public class Transition : MonoBehaviour
{
    public static void LoadLevel(string sceneName)
    {
        SceneManager.LoadScene(sceneName);
    }
}
