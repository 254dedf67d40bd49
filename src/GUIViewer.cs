/*
 * Declares a component whose Start and Update have empty bodies.
 */
using UnityEngine;

public class GUIViewer : MonoBehaviour
{
	//-------------------------------------
	// MonoBehaviour Functions
	//-------------------------------------
	private void Start()
	{
	}

	private void Update()
	{
	}

}
