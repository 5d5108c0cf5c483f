/*
 * Callbacks that each receive an int result for a permission request.
 */
using UnityEngine;

namespace AppodealAds.Unity.Common
{
    public interface IPermissionGrantedListener
    {
		void writeExternalStorageResponse(int result);
		void accessCoarseLocationResponse(int result);
    }
}
