/*
 * Round-trips a component's state through a string via Save and Load.
 */
using UnityEngine;

public interface StoredComponent
{
	void Load(string data);
	string Save();
}
