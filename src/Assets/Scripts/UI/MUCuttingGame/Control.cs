/*
 * Plays the animator's "Start" trigger when the button is pressed; the release call does nothing.
 */
using UnityEngine;

public class UICutinButton : MonoBehaviour 
{
    public Animator anim;

	void Start () 
	{
	
	}

	void Update () 
	{
	
	}
    
    void OnPress(bool isPress) 
    {
        if (isPress) {
            anim.SetTrigger("Start");
        }
    }

}
