/*
 * Checks MobileResult error results built from exceptions: they carry the error id and no data, a
 * 401 Unauthorized text asks for OAuthTokenRefreshRequired, and any other exception gives Unknown.
 */
using System;
using ElroTra.Proxies.Enums;
using ElroTra.Proxies.Mobile;
using Xunit;

namespace ElroTra.Tests
{
    public class MobileResultTests
    {
        [Fact]
        public void ExpiredCredentialAsksTheChannelToReauthenticateAndOtherErrorsStayGeneric()
        {
            var errorId = Guid.NewGuid();

            var expired = MobileResult<UserProxy_v2>.CreateErrorResult(errorId, new Exception("The remote server returned an error: (401) Unauthorized."));
            var other = MobileResult.CreateErrorResult(errorId, new InvalidOperationException("boom"));

            Assert.False(expired.WasSuccessful);
            Assert.Null(expired.Data);
            Assert.Equal(MobileResultMessageCodes.OAuthTokenRefreshRequired, expired.Message.Code);
            Assert.Equal(errorId, expired.FirstErrorId);
            Assert.Equal(MobileResultMessageCodes.Unknown, other.Message.Code);
            // The exception's own text must not appear in the message.
            Assert.DoesNotContain("boom", other.FirstMessageText);
        }
    }
}
