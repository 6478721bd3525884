/*
 * Counts down to a target time and shows it as HH:MM:SS in one of two panels. If the event is
 * running, the remaining limit is shown; if not, the time until the next one is shown. SetTime
 * picks the panel and starts the countdown. Update refreshes the text each frame while a target is
 * set. When the target passes, SetTime is called once with the flag flipped, the panels are
 * swapped, and the countdown is stopped.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class MUStoryEventCountTime : MonoBehaviour
{
    [SerializeField] private Text _nextguerrillatime;
    [SerializeField] private Text _limittime;
    [SerializeField] private GameObject _nextobj;
    [SerializeField] private GameObject _nowobj;
    private bool _isguerrilla;
    private DateTime tmpdt;
    /// <summary>
    /// True only between a SetTime call and the moment the target time passes; Update does nothing
    /// while this is false.
    /// </summary>
    private bool issettime;
    public void SetTime(bool b, DateTime dt)
    {
        issettime = true;
        _isguerrilla = b;
        tmpdt = dt;
        Debug.Log(MUGameTime.time + "::" + dt);
        // Remaining time uses the shared game clock rather than the device clock.
        TimeSpan t = dt - MUGameTime.time;
        // Only the Hours, Minutes and Seconds components are used, each padded to two digits, so
        // 1h 5m 9s becomes "01:05:09". Whole days are not shown.
        string hour = t.Hours.ToString().Length == 1 ? "0" + t.Hours.ToString() : t.Hours.ToString();
        string minute = t.Minutes.ToString().Length == 1 ? "0" + t.Minutes.ToString() : t.Minutes.ToString();
        string second = t.Seconds.ToString().Length == 1 ? "0" + t.Seconds.ToString() : t.Seconds.ToString();

        if (_isguerrilla)
        {
            _nextobj.SetActive(false);
            _nowobj.SetActive(true);
            _limittime.text = hour + ":" + minute + ":" + second;
        }
        else
        {
            _nextobj.SetActive(true);
            _nowobj.SetActive(false);
            _nextguerrillatime.text = hour + ":" + minute + ":" + second;
        }
    }

    private void Update()
    {
        if (!issettime) return;

        if (tmpdt < MUGameTime.time)
        {
            // The flag is flipped with the same, already past, target, so the panels swap once.
            // issettime is cleared afterwards because SetTime had set it to true again, and
            // clearing it stops the per-frame updates.
            SetTime(!_isguerrilla, tmpdt);
            issettime = false;
        }
        else
        {

            TimeSpan t = tmpdt - MUGameTime.time;
            string hour = t.Hours.ToString().Length == 1 ? "0" + t.Hours.ToString() : t.Hours.ToString();
            string minute = t.Minutes.ToString().Length == 1 ? "0" + t.Minutes.ToString() : t.Minutes.ToString();
            string second = t.Seconds.ToString().Length == 1 ? "0" + t.Seconds.ToString() : t.Seconds.ToString();

            if (_isguerrilla)
            {
                _limittime.text = hour + ":" + minute + ":" + second;
            }
            else
            {
                _nextguerrillatime.text = hour + ":" + minute + ":" + second;
            }
        }
    }
}
