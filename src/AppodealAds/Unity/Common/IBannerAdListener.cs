using UnityEngine;
using AppodealAds.Unity.Common;


namespace AppodealAds.Unity.Common {
	/// <summary>
	/// Base interface for a listener for banner events
	/// </summary>
	public interface IBannerAdListener {
	
		/// <summary>
		/// Raises the banner loaded event.
		/// </summary>
		/// <param name="isPrecache">if set to <c>true</c> is precache.</param>
		void onBannerLoaded(bool isPrecache);

		/// <summary>
		/// Raises the banner failed to load event.
		/// </summary>
		void onBannerFailedToLoad();

		/// <summary>
		/// Raises the banner shown event.
		/// </summary>
		void onBannerShown();

		/// <summary>
		/// Raises the banner clicked event.
		/// </summary>
		void onBannerClicked();
	}
}
