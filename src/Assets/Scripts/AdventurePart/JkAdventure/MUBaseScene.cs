/*
 * Loads the scene named in the inspector when asked, sending the special name "Exit" to the "Home"
 * scene instead, and reports interactability from the attached ButtonLog.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class MUBaseScene : MonoBehaviour
{
    [SerializeField] private ButtonLog _buttonLog;
    [SerializeField] private string _sceneName;

    public string sceneName
    {
        get
        {
            return _sceneName;
        }
    }

    public bool GetInteractable()
    {
        return _buttonLog.GetInteractable();
    }

    public void ChangeScene()
    {
        if (_sceneName == "Exit")
        {
            SceneManager.LoadScene("Home");
        } 
        else
        {
            SceneManager.LoadScene(_sceneName);
        }
    }
}
