/*
 * Defines four app store identifiers: Apple, Google Play, Amazon and Samsung.
 */
using UnityEngine;

public enum AppStore
{
	AppleStore, GooglePlay, AmazonStore, SamsungStore
}
