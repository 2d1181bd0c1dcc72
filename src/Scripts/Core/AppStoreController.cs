/*
 * Opens the store page of this game or of its publisher. The static store field chooses the
 * address, and each address is built from the ids and names below.
 */
using UnityEngine;

public static class AppStoreController
{
	// The store this build is published in.
	public static AppStore store = AppStore.GooglePlay;

	// The game's and the publisher's ids in the stores.
	public const string APPLE_APP_ID = "1000000000";
	/// <summary>
	/// Apple's pages take numeric ids, while the other stores are keyed by the package name or the
	/// publisher name.
	/// </summary>
	public const string APPLE_PUBLISHER_ID = "1000000001";
	public const string PACKAGE_NAME = "com.binarywars.mobilerts";
	public const string PUBLISHER_NAME = "Binary+Wars";

	// This game's page, where the rate dialog sends the player.
	public static void OpenApp()
	{
		// A store value that has no case here opens nothing.
		switch (store) {
			case AppStore.AppleStore:
				Application.OpenURL("https://itunes.apple.com/app/id" + APPLE_APP_ID);
				break;
			case AppStore.GooglePlay:
				Application.OpenURL("https://play.google.com/store/apps/details?id=" + PACKAGE_NAME);
				break;
			case AppStore.AmazonStore:
				Application.OpenURL("https://www.amazon.com/gp/mas/dl/android?p=" + PACKAGE_NAME);
				break;
			case AppStore.SamsungStore:
				Application.OpenURL("https://galaxystore.samsung.com/detail/" + PACKAGE_NAME);
				break;
		}
	}

	// The publisher's page.
	public static void OpenMoreGames()
	{
		switch (store) {
			case AppStore.AppleStore:
				Application.OpenURL("https://itunes.apple.com/developer/id" + APPLE_PUBLISHER_ID);
				break;
			case AppStore.GooglePlay:
				Application.OpenURL("https://play.google.com/store/apps/developer?id=" + PUBLISHER_NAME);
				break;
			case AppStore.AmazonStore:
				// No publisher id is kept for this store, so the listing is reached through this
				// game's package name with a show-all flag.
				Application.OpenURL("https://www.amazon.com/gp/mas/dl/android?showAll=1&p=" + PACKAGE_NAME);
				break;
			case AppStore.SamsungStore:
				Application.OpenURL("https://galaxystore.samsung.com/sellerDetail/" + PUBLISHER_NAME);
				break;
		}
	}
}
