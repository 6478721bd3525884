/*
 * Keeps copies of one prefab under this object and shifts them to cover the area around a given x
 * for a looping background. Awake makes as many copies as fit in 20.48 units, or 3 if none fit.
 * UpdatePosition snaps x to a block index and lays the copies out around it, doing nothing while
 * the index is unchanged.
 */
using UnityEngine;
using Weltavan;

/// <summary>
/// ループするBGの為の処理
/// </summary>
public class MULoopBG : UUMonoBehaviour
{
    [SerializeField] private GameObject _prefab;
    [SerializeField] private float _width;

    private GameObject[] _blocks;
    private int _blockPos;

    private void Awake()
    {
        int count = (int)(20.48f / _width);
        if (count == 0) count = 3;
        _blocks = new GameObject[count];
        for (int i = 0; i < count; i++)
        {
            _blocks[i] = Instantiate(_prefab);
            _blocks[i].transform.SetParent(transform, false);
        }
        _blockPos = -1;
    }

    /// <summary>
    /// 親を指定の位置に持っていく事でスクロールを実現してみる
    /// </summary>
    /// <param name="tr">親</param>
    public void Track(Transform tr)
    {
        UpdatePosition(tr.localPosition.x);
    }

    /// <summary>
    /// Transformに直接座標を設定する
    /// </summary>
    /// <param name="t">座標を設定するTransform</param>
    /// <param name="x">x座標</param>
    private void SetPositionX(Transform t, float x)
    {
        Vector3 p = t.localPosition;
        p.x = x;
        t.localPosition = p;
    }

    /// <summary>
    /// 親ではなく別の場所から配置情報を指示される
    /// </summary>
    /// <param name="p">指定座標</param>
    public void UpdatePosition(float p)
    {
        p /= _width;
        // Rounds half away from zero. For example, width 5.12 with 4 blocks and p 12 gives 2.84,
        // so index 2, and the blocks are placed at 0, 5.12, 10.24 and 15.36.
        if (p < 0) p -= 0.5f;
        else p += 0.5f;
        int blockPos = (int)p;
        if (_blockPos == blockPos) return;
        _blockPos = blockPos;
        float x = blockPos * _width - (_width * (_blocks.Length / 2));
        for (int i = 0; i < _blocks.Length; i++)
        {
            SetPositionX(_blocks[i].transform, x);
            x += _width;
        }
    }

    void Start ()
    {
    }

    void Update ()
    {
    }
}
