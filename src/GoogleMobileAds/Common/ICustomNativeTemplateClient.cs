using System;
using System.Collections.Generic;

namespace GoogleMobileAds.Common
{
    /// <summary>
    /// Interface implemented by custom native template ad clients.
    /// </summary>
    public interface ICustomNativeTemplateClient {
        /// <summary>
        /// Gets the template id.
        /// </summary>
        String GetTemplateId();

        /// <summary>
        /// Gets the byte array for an image asset.
        /// </summary>
        /// <returns>The byte array.</returns>
        /// <param name="key">Key.</param>
        byte[] GetImageByteArray(string key);

        /// <summary>
        /// Gets all available asset keys names.
        /// </summary>
        /// <returns>All available string keys.</returns>
        List<string> GetAvailableAssetNames();

        /// <summary>
        /// Gets a string asset for a provided key.
        /// </summary>
        /// <returns>The text.</returns>
        /// <param name="key">Key.</param>
        string GetText(string key);

        /// <summary>
        /// Perform a click on an asset.
        /// </summary>
        /// <param name="assetName">Asset name.</param>
        void PerformClick(string assetName);

        /// <summary>
        /// Records an impression of the native ad.
        /// </summary>
        void RecordImpression();
    }
}
