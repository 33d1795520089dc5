/*
 * Declares the callbacks an implementer gets for an interstitial ad: loaded with a precache flag,
 * failed to load, shown, closed and clicked.
 */
using UnityEngine;
using AppodealAds.Unity.Common;

namespace AppodealAds.Unity.Common {
	/// <summary>
	/// Every member must be implemented, and none returns a value.
	/// </summary>
	public interface IInterstitialAdListener {

		/// <summary>
		/// Raises the interstitial loaded event.
		/// </summary>
		/// <param name="isPrecache">if set to <c>true</c> is precache.</param>
		void onInterstitialLoaded(bool isPrecache);

		/// <summary>
		/// Raises the interstitial failed to load event.
		/// </summary>
		void onInterstitialFailedToLoad();

		/// <summary>
		/// Raises the interstitial shown event.
		/// </summary>
		void onInterstitialShown();

		/// <summary>
		/// Raises the interstitial closed event.
		/// </summary>
		void onInterstitialClosed();

		/// <summary>
		/// Raises the interstitial clicked event.
		/// </summary>
		void onInterstitialClicked();
	}
}
