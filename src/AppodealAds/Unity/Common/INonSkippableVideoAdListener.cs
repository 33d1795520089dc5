/*
 * Declares callbacks for a video ad that cannot be skipped: loaded, failed to load, shown,
 * finished, and closed with a flag for whether it finished.
 */
using System;
using UnityEngine;
using AppodealAds.Unity.Common;

namespace AppodealAds.Unity.Common {

    /// <summary>
    /// The close callback reports completion separately, so an implementer can tell a finished view
    /// from one that closed unfinished.
    /// </summary>
    public interface INonSkippableVideoAdListener {
    
    	/// <summary>
    	/// Raises the non skippable video loaded event.
    	/// </summary>
        void onNonSkippableVideoLoaded();

    	/// <summary>
    	/// Raises the non skippable video failed to load event.
    	/// </summary>
        void onNonSkippableVideoFailedToLoad();

    	/// <summary>
    	/// Raises the non skippable video shown event.
    	/// </summary>
        void onNonSkippableVideoShown();

    	/// <summary>
    	/// Raises the non skippable video finished event.
    	/// </summary>
        void onNonSkippableVideoFinished();

        /// <summary>
        /// Raises the non skippable video closed event.
        /// </summary>
        /// <param name="finished">If set to <c>true</c> finished.</param>
        void onNonSkippableVideoClosed(Boolean finished);
    }
}
