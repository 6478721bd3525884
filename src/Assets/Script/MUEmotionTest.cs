/*
 * Loops forever in a coroutine started once, setting the Animator's "type" integer to 0, waiting,
 * then setting it to a random value and waiting again.
 */
using UnityEngine;
using System.Collections;

public class MUEmotionTest : MonoBehaviour
{
    private Animator animator { get { return GetComponent<Animator>(); } }

    void Start()
    {
        StartCoroutine(Loop());
    }

    void Update()
    {
    }

    // 少し間隔を空けてアニメーションさせる
    private IEnumerator Loop()
    {
        while (true)
        {
            animator.SetInteger("type", 0);

            // 何秒かのウェイト
            yield return new WaitForSeconds(Random.Range(1, 6));

            // Integer Random.Range excludes the max, so type is 1, 2 or 3, and the waits are 1–5
            // then 2–4 whole seconds.
            animator.SetInteger("type", Random.Range(1, 4));

            yield return new WaitForSeconds(Random.Range(2, 5));
        }
    }
}
