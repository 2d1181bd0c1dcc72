/*
 * Defines a Unity component whose Start and Update callbacks do nothing.
 */
using UnityEngine;

public class ActionBarButton : MonoBehaviour
{
	private void Start()
	{
	}
	
	private void Update()
	{
	}
}
