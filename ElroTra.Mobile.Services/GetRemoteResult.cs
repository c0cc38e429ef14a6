using System.Collections.Generic;

namespace ElroTra.Mobile.Services
{
    public class GetRemoteResult<T>
    {
        /// <summary>
        /// Everything the server returned.
        /// </summary>
        public List<T> Items { get; set; }

        /// <summary>
        /// The returned items that were not stored locally before the call.
        /// </summary>
        public List<T> NewItems { get; set; }
    }
}
