using UnityEngine;
using AppodealAds.Unity.Common;

namespace AppodealAds.Unity.Common {
	/// <summary>
	/// Base interface for Permission Granted Listener
	/// </summary>
	public interface IPermissionGrantedListener {

		/// <summary>
		/// Response for Storage permission request.
		/// </summary>
		/// <param name="result">Result.</param>
		void writeExternalStorageResponse(int result);


		/// <summary>
		/// Response for Location Permission request.
		/// </summary>
		/// <param name="result">Result.</param>
		void accessCoarseLocationResponse(int result);

	}
}
