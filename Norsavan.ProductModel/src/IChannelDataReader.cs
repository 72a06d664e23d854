using System.Collections.Generic;

using FenleLio.Math;

namespace Norsavan.ProductModel
{
    /// <summary>
    /// Provides a mechanism for gaining access to the channel names.
    /// </summary>
    public interface IChannelDataReader
    {
        /// <summary>
        /// Read the file and set up the dictionary of channelName to TimeSeries.
        /// </summary>
        /// <param name="file">the file to read</param>
        /// <returns>successful completion</returns>
        bool Read(string file);
        /// <summary>
        /// Get the values of the channel as a <see cref="TimeSeries"/>.
        /// </summary>
        /// <param name="channelName">the channel in the file</param>
        TimeSeries this[string channelName] {
            // The channel is looked up by its name.
            get; }
        /// <summary>
        /// Names of the channels that can be used with the indexer.
        /// </summary>
        IList<string> ChannelNames { get;  }
    }
}
