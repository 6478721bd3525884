/*
 * Scrolls each background effect object one local unit to the right per frame and wraps it back to
 * the left, and lets callers show or hide a separate list of objects as a group.
 */
using UnityEngine;
using System.Collections.Generic;

public class MUCreateCostumeBackGround : MUBaseCanvas
{
    private const float INTERVAL = 1920f;

    [SerializeField]
	private List<GameObject> _bgEffectList;
	[SerializeField]
	private List<GameObject> _activeList;

    // Use this for initialization
    void Start()
	{
        SetUpEffectPos();
	}

	// Update is called once per frame
	void Update()
	{
        // フローの風エフェクトみたいにしてみる
        foreach (GameObject go in _bgEffectList)
        {
            go.transform.localPosition += Vector3.right;
            // Wrap example: an object reaching x = 1920 jumps to x = -1920, so each object loops
            // over 3840 units.
            if (go.transform.localPosition.x >= INTERVAL)
                go.transform.localPosition = Vector3.right * -INTERVAL;
        }
	}

    private void SetUpEffectPos()
    {
        int count = 0;
        foreach (var e in _bgEffectList)
        {
            Vector3 setPos = Vector3.right * (float)count++ * -INTERVAL;
        }
    }

	public void SetActive(bool isActive)
	{
		foreach (var go in _activeList)
		{
			go.SetActive(isActive);
		}
	}

}
