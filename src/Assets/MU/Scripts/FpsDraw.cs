/*
 * Shows a frame-rate label in the top-right corner of the screen, averaged over updateInterval
 * seconds.
 */
using UnityEngine;

public class FramesPerSecond : MonoBehaviour
{
	public float updateInterval = 0.5f;
	private float accum ; 
	private int frames ; 
	private float timeleft ; 
	string fps;
 
	void Start()
	{
		timeleft = updateInterval;
	}
 
	void Update()
	{
		timeleft -= Time.deltaTime;
		// Sums per-frame rates scaled by timeScale. For example, 30 frames at deltaTime 1/60 with
		// timeScale 1 give 1800 / 30 = 60.00 when the interval ends.
		accum += Time.timeScale/Time.deltaTime;
		++frames;

		if( timeleft <= 0.0 )
		{
			fps = "" + (accum/frames).ToString("f2");

			timeleft = updateInterval;
			accum = 0.0f;
			frames = 0;
		}
	}

	void OnGUI()
	{
		GUI.Label( new Rect( Screen.width-70, 0, 70, 20 ), "FPS " + fps);
	}
}
