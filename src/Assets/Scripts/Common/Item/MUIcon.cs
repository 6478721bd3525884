/*
 * Draws a centered row of star icons along the bottom of an item icon. Start caches the main image
 * size and derives the star size and row height, and ResetStar then clears the star container and
 * rebuilds the row through CreateStar. Stars built before Start runs get zero size and sit at zero
 * height.
 */
using Ionic.Zlib;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class MUIcon : MonoBehaviour {


    [SerializeField]
    private Image _mainImage;
    public Image mainImage
    {
        get
        {
            return _mainImage;
        }set
        {
            _mainImage = value;
        }
    }

    [SerializeField]
    private Image _frameImage;
    public Image frameImege
    {
        get
        {
            return _frameImage;
        }
        set
        {
            _frameImage = value;
        }
    }

    [SerializeField]
    private GameObject _fraceEffect;

    [SerializeField]
    private GameObject _starPrefab;
    [SerializeField]
    private GameObject _starContainer;
    [SerializeField]
    private bool _isStar;
    [SerializeField]
    private bool _isEffect;

    private float _posY;
    private Vector2 _mainImageSize;
    private Vector2 _starIconSize;

    private const float FIX_POS_Y = -110.0f;

    void Start()
    {
        this._mainImageSize = this._mainImage.rectTransform.sizeDelta;
        this._starIconSize = this._mainImageSize / 5.0f;
        // For a 100x100 image the star is 20x20 and the row sits at -50 + 5 = -45.
        this._posY = this._mainImageSize.y / 2.0f * -1.0f + this._starIconSize.y / 4.0f;
        int randNum = UnityEngine.Random.Range(1, 6);
    }

    /// <summary>
    /// スターを生成する処理
    /// </summary>
    /// <param name="starNum"></param>
    private void CreateStar(int starNum) 
    {

        for (int tmpI = 1; tmpI <= starNum; tmpI++)
        {
            // Each star is one width right of the last, shifted left by half the row's span; for 3
            // stars of width 20, x is -20, 0 and 20.
            float tmpX = this._starIconSize.x * (tmpI - 1) + -(this._starIconSize.x / 2) * (starNum - 1);

            Vector3 pos = new Vector3(tmpX, this._posY, 0);

            GameObject go = Instantiate(this._starPrefab, pos, Quaternion.identity) as GameObject;
            go.GetComponent<RectTransform>().sizeDelta = this._starIconSize;
            // With worldPositionStays false, pos is taken as the local position inside the
            // container.
            go.transform.SetParent(this._starContainer.transform, false);
        }
    }

    /// <summary>
    /// オブジェクトを再生成する処理
    /// </summary>
    /// <param name="starNum"></param>
    public void ResetStar(int starNum) 
    {
        // Unity defers Destroy to the end of the frame, so the old stars are removed after the new
        // ones are added.
        foreach (Transform n in this._starContainer.transform) 
        {
            Destroy(n.gameObject);
        }
        this.CreateStar(starNum);
    }
}
