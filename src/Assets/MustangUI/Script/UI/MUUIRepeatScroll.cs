/*
 * Scrolls this object along local x at _widthPerSeconds and wraps the offset every _scrollWidth,
 * giving an endless repeat. The direction and the start position are fixed once in Start; a speed
 * of zero starts no loop.
 */
using UnityEngine;

public class MUUIRepeatScroll : MonoBehaviour {

    [SerializeField]
    private float _scrollWidth;
    [SerializeField]
    private float _widthPerSeconds;

    // Use this for initialization
    void Start () {

        var initPosition = transform.localPosition.x;

        // Offset from the start position, kept within one scroll width, e.g. width 100 at speed
        // 30: after 4 s, 120 wraps to 20.
        float progressWidth = 0;

        if (_widthPerSeconds > 0)
        {
            this.Loop(() =>
            {
                progressWidth += Time.deltaTime * _widthPerSeconds;

                // A while loop rather than an if, so a frame longer than one full width still
                // wraps back into range; a width of zero or less never wraps.
                while (_scrollWidth > 0 && progressWidth > _scrollWidth)
                {
                    progressWidth -= _scrollWidth;
                }

                transform.SetLocalPositionX(initPosition + progressWidth);

                // Always returns true, so scrolling runs as long as the loop is driven.
                return true;
            });
        }
        else if (_widthPerSeconds < 0)
        {
            this.Loop(() =>
            {
                progressWidth += Time.deltaTime * _widthPerSeconds;

                while (_scrollWidth > 0 && progressWidth < -_scrollWidth)
                {
                    progressWidth += _scrollWidth;
                }

                transform.SetLocalPositionX(initPosition + progressWidth);

                return true;
            });
        }
    }

}
