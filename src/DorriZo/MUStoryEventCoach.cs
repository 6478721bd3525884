using UnityEngine;
using UnityEngine.UI;
using uTools;
using UU;
using static UUResources;

public class MUStoryEventCoach : MUScene {
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
