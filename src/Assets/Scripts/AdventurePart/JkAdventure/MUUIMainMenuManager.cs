/*
 * Runs the main menu's scene change. Once MoveScene gains a handler, Update starts coChangeScene a
 * single time, which sends the characters toward _targetPos, starts a fade on _fadeImage and,
 * after MOVE_TIME, invokes MoveScene.
 */
using UnityEngine;
using System.Collections;

public class MUUIMainMenuManager : MonoBehaviour
{

    [SerializeField]
    private MUUIMainMenuCharactersContainer _characterContainer;
    [SerializeField]
    private UnityEngine.UI.Image _fadeImage;
    
    #region Property

    public static event System.Action MoveScene;
    public static bool _isMoveScene;
    public static Vector3 _targetPos;

    readonly float MOVE_TIME = 2.0f;

    #endregion

    // Use this for initialization
    void Start () {
        Resources.UnloadUnusedAssets();

        // Static fields outlive scene loads, so they are cleared here before any map registers a
        // handler.
        MUUIMainMenuManager._isMoveScene = false;
        MUUIMainMenuManager.MoveScene = null;
        MUUIMainMenuManager._targetPos = Vector3.zero;
    }
	
	// Update is called once per frame
	void Update () {

        if (MUUIMainMenuManager.MoveScene == null || _isMoveScene) {
            return;
        }

        // This flag stays true, so the coroutine starts only once per scene.
        _isMoveScene = true;
        StartCoroutine(coChangeScene());
    }

    IEnumerator coChangeScene() {

        _characterContainer.MovePoint(MUUIMainMenuManager._targetPos);

        _fadeImage.gameObject.SetActive(true);
        uTools.uTweenAlpha.Begin(_fadeImage.gameObject, MOVE_TIME, 0.0f, _fadeImage.color.a, 1.0f);

        yield return new WaitForSeconds(MOVE_TIME);

        if (MUUIMainMenuManager.MoveScene != null) {
            MUUIMainMenuManager.MoveScene();
        }
    }
}
