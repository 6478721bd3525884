/*
 * Spawns _count copies of a line prefab under this object, each turned about Y by an equal share
 * of the full circle, with an optional wait between them. Each line turns on its trail renderers
 * 0.2 seconds after it wakes.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// 螺旋エフェクト
/// </summary>
public class MUSpiralEffect : MonoBehaviour
{

    [SerializeField]
    GameObject _prefabLine;

    [SerializeField]
    int _count = 0;

    [SerializeField]
    float _delay;


    void Start()
    {
        StartCoroutine(GenerateLineCoroutine(_count, _delay));
    }

    IEnumerator GenerateLineCoroutine(int count, float delay)
    {
        //	線ごとの角度
        var da = 360.0f / count;

        //	線出現中の回転量
        var a = 0.0f;
        for (var i = 0; i < count; i++)
        {
            var go = UUExt.AddChild(transform, _prefabLine);
            go.transform.SetLocalEulerAngleY(a);

            a += da;

            if (delay > 0.0f) yield return new WaitForSeconds(delay);
        }
        yield break;
    }


}


/// <summary>
/// スパイラルエフェクト１本の描画
/// </summary>
public class MUSpiralLine : MonoBehaviour
{

    void Awake()
    {
        var trails = transform.GetComponentsInChildren<TrailRenderer>(true);
        this.DelayActionWithSeconds(() =>
        {
            //	描画更新してからTrailRendererをONにする
            foreach (var trail in trails) trail.enabled = true;
        }, 0.2f);
    }

}
