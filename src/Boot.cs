/*
 * Starts loading the Battle scene asynchronously when this component starts.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;


public class Boot : MonoBehaviour {

    void Start()
    {
        SceneManager.LoadSceneAsync("Battle");
    }
}
