/*
 * Saves Vector3s and int arrays in PlayerPrefs as invariant-culture text, so they read back the
 * same on any locale.
 */
using System;
using System.Globalization;
using UnityEngine;

public static class PlayerPrefsX
{
	private const char ARRAY_SEPARATOR = ',';

	public static void SetVector3(string key, Vector3 value)
	{
		PlayerPrefs.SetString(key, value.Vector3ToString());
	}

	public static Vector3 GetVector3(string key)
	{
		// A missing key reads as the zero vector.
		return PlayerPrefs.HasKey(key) ? PlayerPrefs.GetString(key).ParseVector3() : Vector3.zero;
	}

	public static void SetIntArray(string key, int[] values)
	{
		PlayerPrefs.SetString(key, string.Join(ARRAY_SEPARATOR.ToString(), Array.ConvertAll(values, value => value.ToString(CultureInfo.InvariantCulture))));
	}

	public static int[] GetIntArray(string key)
	{
		string text = PlayerPrefs.GetString(key, string.Empty);
		// An empty array is saved as an empty string; without this check Split would return one
		// empty field and int.Parse would throw.
		if (text.Length == 0) {
			return new int[0];
		}
		return Array.ConvertAll(text.Split(ARRAY_SEPARATOR), value => int.Parse(value, CultureInfo.InvariantCulture));
	}
}
