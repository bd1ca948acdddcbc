/*
 * Converts a managed AdRequest into a native request handle for the iOS ads bridge. It copies
 * keywords, test devices, the optional targeting fields and the extras into that handle through
 * Externs calls, then returns the pointer to the caller.
 */
using GoogleMobileAds.Api;
using System;
using System.Collections.Generic;

namespace GoogleMobileAds.iOS
{
    internal class Utils
    {
        // Translate AdRequest to GADURequest.
        public static IntPtr BuildAdRequest(AdRequest request)
        {
            // Every later Externs call mutates this one native handle, which is the value the
            // method returns.
            IntPtr requestPtr = Externs.GADUCreateRequest();
            foreach (string keyword in request.Keywords)
            {
                Externs.GADUAddKeyword(requestPtr, keyword);
            }

            foreach (string deviceID in request.TestDevices) {
                Externs.GADUAddTestDevice(requestPtr, deviceID);
            }
            // Optional fields are only forwarded when set, so unset values leave the native
            // defaults untouched.
            if (request.Birthday != null) {
                // Birthday is already known to be non-null here, so its own value is used and only
                // year, month and day cross the bridge.
                DateTime date = request.Birthday ?? DateTime.Now;
                Externs.GADUSetBirthday(requestPtr, date.Year, date.Month, date.Day);
            }
            if (request.Gender != null) {
                // The gender value is passed to native code as a plain int.
                Externs.GADUSetGender(requestPtr, (int)request.Gender);
            }
            if (request.TagForChildDirectedTreatment != null) {
                Externs.GADUTagForChildDirectedTreatment(
                    requestPtr,
                    (bool) request.TagForChildDirectedTreatment);
            }
            foreach (KeyValuePair<string, string> entry in request.Extras) {
                Externs.GADUSetExtra(requestPtr, entry.Key, entry.Value);
            }
            // Stamps the request with a fixed agent string before handing it back.
            Externs.GADUSetRequestAgent(requestPtr, "unity-3.0.3");
            return requestPtr;
        }
    }
}
