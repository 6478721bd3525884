/*
 * Drives an orthographic gallery camera inside a world area of ±540 by ±960 units. The view's half
 * extents are derived from orthographicSize and aspect, and those values bound drag movement
 * (CameraMove) and zoom checks (CheckPinch). RePostionCamera places the camera at a fixed height
 * per actor id. MUGalleryCameraPosition defines the zoom levels for per-actor position and size
 * lookups.
 */
using UnityEngine;

[RequireComponent(typeof(Camera))]
public partial class MUGalleryCameraMover : MonoBehaviour
{
    [SerializeField] private float cameraSizeMin;
    [SerializeField] private float cameraSizeMax;
    [SerializeField] private Camera camera;
    public float perspectiveZoomSpeed = 0.5f;        // The rate of change of the field of view in perspective mode.
    public float orthoZoomSpeed = 0.5f;        // The rate of change of the orthographic size in orthographic mode.

    public void SetPosition(Vector2 vec)
    {
        transform.position = vec;
    }

    public void SetScale(float val)
    {
        camera.orthographicSize = val;
    }

    /// <summary>
    /// Half the visible width in world units; orthographicSize 960 with aspect 0.5625 gives 540.
    /// </summary>
    public float wallWidthHalf
    {
        get
        {
            return camera.orthographicSize * camera.aspect;
        }
    }

    public float wallHeightHalf
    {
        get
        {
            return camera.orthographicSize;
        }
    }
    void OnDrawGizmos()
    {
        Gizmos.color = Color.yellow;
        Gizmos.DrawWireCube(camera.transform.position, new Vector3(wallWidthHalf * 2, wallHeightHalf * 2, 0));
    }

    public void RePostionCamera(int actorid)
    {
        // z = -10 keeps the camera in front of the content at z = 0.
        camera.transform.position = new Vector3(0f, GetYPos(actorid), -10f);
    }

    float GetYPos(int actorid)
    {
        // Ids 7, 14 and 15 have their own heights; every other id uses 30.
        switch (actorid)
        {
            case 7:
                return -20f;
            case 14:
                return 50f;
            case 15:
                return -45f;
            default:
                return 30f;
        }
    }
}

public partial class MUGalleryCameraMover
{
    /// <summary>
    /// Moves opposite to the drag vector, on each axis only if the leading view edge stays inside
    /// ±540 x and ±960 y. With x 0, half width 500 and move.x -30, the test 30 + 0 + 500 = 530 &lt;
    /// 540 passes and x becomes 30.
    /// </summary>
    void CameraMove(Vector2 move)
    {
        float x = transform.position.x;
        float y = transform.position.y;

        if (move.x < 0f)
        {
            //左に移動
            if (-move.x + camera.transform.position.x + wallWidthHalf < 540f)
            {
                x -= move.x;
            }
        }
        if (move.x > 0f)
        {
            //右に移動
            if (-move.x + camera.transform.position.x - wallWidthHalf > -540f)
            {
                x -= move.x;
            }
        }

        if (move.y > 0f)
        {
            //下に移動
            if (-move.y + camera.transform.position.y - wallHeightHalf > -960f)
            {
                y -= move.y;
            }
        }

        if (move.y < 0f)
        {
            //上に移動
            if (-move.y + camera.transform.position.y + wallHeightHalf < 960f)
            {
                y -= move.y;
            }
        }
        transform.position = new Vector3(x, y, transform.position.z);
    }

    bool CheckPinch(float size)
    {
        // w is the half height and h is the half width for the candidate size.
        float w = size;
        float h = size * camera.aspect;
        float x = transform.position.x;
        float y = transform.position.y;

        // Rejects a size whose view would cross a bound; at x 0 with size 1000 and aspect 0.5625,
        // h = 562.5 exceeds 540, so it returns false.
        if (x - h < -540)
        {
            return false;
        }

        if (x + h > 540)
        {
            return false;
        }

        if (y + w > 960)
        {
            return false;
        }

        if (y - w < -960)
        {
            return false;
        }
        return true;
    }

    void Update()
    {
    }
}

//ギャラリーのポジションのクラス
//カメラ移動や拡大の座標を取るクラス
public class MUGalleryCameraPosition
{
    /// <summary>
    /// Zoom levels used as keys for the per-actor camera lookups.
    /// </summary>
    public enum CameraScale
    {
        Default,
        Zoom,
        Face
    }
    public Vector2 GetCameraPosition(int actorid, CameraScale scale)
    {
        return Vector2.zero;
    }

    //カメラのサイズを取る
    public int GetCameraSize(int actorid, CameraScale scale)
    {
        return 0;
    }

    void Start()
    {
    }

    void Update()
    {
    }
}
