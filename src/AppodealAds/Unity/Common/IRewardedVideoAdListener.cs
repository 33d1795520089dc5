/*
 * Declares callbacks for a rewarded video ad: loaded, failed to load, shown, finished with a
 * reward amount and name, and closed with a completion flag.
 */
using System;
using UnityEngine;
using AppodealAds.Unity.Common;

namespace AppodealAds.Unity.Common {

    /// <summary>
    /// The reward arrives only through onRewardedVideoFinished, as an integer amount and a name
    /// string; onRewardedVideoClosed carries no reward.
    /// </summary>
    public interface IRewardedVideoAdListener {
        /// <summary>
        /// Raises the rewarded video loaded event.
        /// </summary>
        void onRewardedVideoLoaded();

        /// <summary>
        /// Raises the rewarded video failed to load event.
        /// </summary>
        void onRewardedVideoFailedToLoad();

        /// <summary>
        /// Raises the rewarded video shown event.
        /// </summary>
        void onRewardedVideoShown();

        /// <summary>
        /// Raises the rewarded video finished event.
        /// </summary>
        /// <param name="amount">Amount.</param>
        /// <param name="name">Name.</param>
        void onRewardedVideoFinished(int amount,string name);

        /// <summary>
        /// Raises the rewarded video closed event.
        /// </summary>
        /// <param name="finished">If set to <c>true</c> finished.</param>
        void onRewardedVideoClosed(Boolean finished);
    }
}
