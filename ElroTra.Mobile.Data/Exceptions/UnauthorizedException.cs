/*
 * Specializes HttpErrorException without adding members and forwards every constructor argument
 * unchanged, so it carries the same response details.
 */
using System;
using System.Net.Http;

namespace ElroTra.Mobile.Data.Exceptions
{
    public class UnauthorizedException : HttpErrorException
    {
        public UnauthorizedException(string content, string url, HttpResponseMessage response, string postData = "", Guid? serverErrorId = null)
           : base(content, url, response, postData, serverErrorId)
        {
        }
    }
}
