/*
 * A parameterless exception with no data of its own, so callers tell it apart only by its type.
 */
using System;

namespace ElroTra.Mobile.Data.Exceptions
{
    public class YouTubeTagQuotaHitException : Exception
    {
        public YouTubeTagQuotaHitException() : base()
        {
        }
    }
}
