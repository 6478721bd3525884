/*
 * A MonoBehaviour whose Start and Update bodies are empty.
 */
using UnityEngine;

public class MUDCInheritingCreateResult : MonoBehaviour
{
	void Start ()
	{
	
	}
	
	void Update ()
	{
	
	}
}
