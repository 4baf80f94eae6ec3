/*
 * Holds an inspector-assigned array of transforms and runs no logic itself.
 */
using UnityEngine;

public class HiddenContent : MonoBehaviour 
{	
	public Transform[] hiddenContent;

	void Start () 
	{

	}
}
