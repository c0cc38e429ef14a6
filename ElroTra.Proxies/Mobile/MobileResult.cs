/*
 * Carries the outcome of a mobile API call as a success flag plus a list of messages, and
 * MobileResult<T> adds a typed Data payload. Static factories build each shape. A success result
 * has no messages, and an error result has exactly one message whose MessageType is Error. The
 * exception overloads scan the lowercased full exception text for signs of a 401 or refresh-token
 * failure and choose the OAuthTokenRefreshRequired code or Unknown. The accessors FirstErrorId,
 * FirstMessageText and Message read only the first entry of Messages.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ElroTra.Proxies.Enums;

namespace ElroTra.Proxies.Mobile
{
    public class MobileResult
    {
        /// <summary>
        /// Starting with an empty list lets the Message getter and setter work without a null list.
        /// The getter still copes if a caller later sets Messages to null.
        /// </summary>
        public MobileResult()
        {
            Messages = new List<MobileResultMessage>();
        }

        /// <summary>
        /// Returns Guid.Empty both when there is no message and when the first message was created
        /// without an error id.
        /// </summary>
        public Guid FirstErrorId
        {
            get
            {
                if (Message != null)
                {
                    return Message.ErrorId;
                }

                return Guid.Empty;
            }
        }

        /// <summary>
        /// Returns an empty string rather than null when there is no message or its text is null.
        /// </summary>
        public string FirstMessageText
        {
            get
            {
                return Message == null ? "" : Message.MessageText ?? "";
            }
        }

        /// <summary>
        /// The getter returns the first message, or null when the list is empty or null. The setter
        /// clears the list and stores just the given value, so assigning null leaves Messages with
        /// one null entry, and the getter then returns null.
        /// </summary>
        public MobileResultMessage Message
        {
            get
            {
                return (Messages ?? new List<MobileResultMessage>()).FirstOrDefault();
            }
            set
            {
                if (Messages == null)
                {
                    Messages = new List<MobileResultMessage>();
                }

                Messages.Clear();
                Messages.Add(value);
            }
        }

        public List<MobileResultMessage> Messages { get; set; }

        public bool WasSuccessful { get; set; }

        /// <summary>
        /// Messages stays the empty list from the constructor, so FirstMessageText is "" and
        /// FirstErrorId is Guid.Empty.
        /// </summary>
        public static MobileResult CreateSuccessResult()
        {
            return new MobileResult
            {
                WasSuccessful = true
            };
        }

        /// <summary>
        /// Delegates to the four-argument overload with an empty error id and the Unknown code.
        /// </summary>
        public static MobileResult CreateErrorResult(string errorMessage)
        {
            return CreateErrorResult(errorMessage, Guid.Empty, MobileResultMessageCodes.Unknown);
        }

        public static MobileResult CreateErrorResult(string errorMessage, Guid errorId)
        {
            return CreateErrorResult(errorMessage, errorId, MobileResultMessageCodes.Unknown);
        }

        /// <summary>
        /// Takes the text from GetMessageText, so AccessDenied gets the permission wording and any
        /// code without its own case gets the generic wording.
        /// </summary>
        public static MobileResult CreateErrorResult(MobileResultMessageCodes code)
        {
            var messageText = GetMessageText(code);

            return CreateErrorResult(messageText, Guid.Empty, code);
            }

        /// <summary>
        /// Every other error factory in this class, except the exception overload, ends here. The
        /// single message is marked Error explicitly because a new MobileResultMessage defaults to
        /// MessageType None.
        /// </summary>
        public static MobileResult CreateErrorResult(string errorMessage, Guid errorId, MobileResultMessageCodes code)
        {
            var msg = new MobileResultMessage
            {
                Code = code,
                ErrorId = errorId,
                MessageText = errorMessage,
                MessageType = MobileResultMessageTypes.Error
            };

            return new MobileResult
            {
                WasSuccessful = false,
                Messages = new List<MobileResultMessage>
                {
                    msg
                }
            };
        }


        /// <summary>
        /// ToString includes the exception type, message, inner exceptions and stack trace. For
        /// example, an inner message "(401) Unauthorized." lowercases to "(401) unauthorized" and
        /// selects OAuthTokenRefreshRequired. A null ex throws before any result is returned. Both
        /// message texts are written inline here, so they differ from the GetMessageText wording
        /// that MobileResult&lt;T&gt; uses.
        /// </summary>
        public static MobileResult CreateErrorResult(Guid errorId, Exception ex)
        {
            MobileResult result = new MobileResult { WasSuccessful = false };

            // If the error was caused by an expired credential, let the user know to re-authenticate
            var strEx = ex.ToString().ToLower();
            if (strEx.Contains("refresh token") 
                || strEx.Contains("invalid credentials [401]") 
                || strEx.Contains("(401) unauthorized"))
            {
                result.Message = new MobileResultMessage
                {
                    Code = MobileResultMessageCodes.OAuthTokenRefreshRequired,
                    MessageText = "Your channel is no longer authenticated with ElroTra. Please sign out of the app and then sign back in to reauthenticate your channel.",
                    ErrorId = errorId,
                    MessageType = MobileResultMessageTypes.Error
                };
            }
            else
            {
                result.Message = new MobileResultMessage
                {
                    Code = MobileResultMessageCodes.Unknown,
                    MessageText = "An error occurred. Please try again and contact support if the issue continues to happen.",
                    ErrorId = errorId,
                    MessageType = MobileResultMessageTypes.Error
                };
            }
            return result;
        }

        /// <summary>
        /// Because this is protected static, the generic subclass reaches it as
        /// MobileResult.GetMessageText. Unknown and every other code without a case fall to the
        /// default text.
        /// </summary>
        protected static string GetMessageText(MobileResultMessageCodes code)
        {
            switch (code)
            {
                case MobileResultMessageCodes.AccessDenied: return "You don't have permission to perform this action.";
                case MobileResultMessageCodes.OAuthTokenRefreshRequired: return "Your channel is no longer authenticated with ElroTra. Please sign in again to reauthenticate your channel.";
                default: return "An error occurred. Please try again and contact support if the issue persists.";
            }
        }
    }

    /// <summary>
    /// The T : class constraint lets Data be null. The static factories are redeclared with new, so
    /// calling them through MobileResult&lt;T&gt; returns the typed result with the same message
    /// rules as the base class.
    /// </summary>
    public class MobileResult<T> : MobileResult where T : class
    {
        public T Data { get; set; }

        /// <summary>
        /// Hides the base factory and passes null, so the success result has no Data.
        /// </summary>
        public static new MobileResult<T> CreateSuccessResult()
        {
            return CreateSuccessResult(null);
        }

        public static MobileResult<T> CreateSuccessResult(T content)
        {
            return new MobileResult<T>
            {
                WasSuccessful = true,
                Data = content
            };
        }

        public static new MobileResult<T> CreateErrorResult(string errorMessage)
        {
            return CreateErrorResult(errorMessage, Guid.Empty, MobileResultMessageCodes.Unknown);
        }

        public static new MobileResult<T> CreateErrorResult(string errorMessage, Guid errorId)
        {
           return CreateErrorResult(errorMessage, errorId, MobileResultMessageCodes.Unknown);
        }

        /// <summary>
        /// Uses the base text table, so the wording matches MobileResult.CreateErrorResult(code).
        /// </summary>
        public static new MobileResult<T> CreateErrorResult(MobileResultMessageCodes code)
        {
            var messageText = MobileResult.GetMessageText(code);
            return CreateErrorResult(messageText, Guid.Empty, code);
        }

        /// <summary>
        /// Builds the same single Error message as the base overload but on a MobileResult&lt;T&gt;
        /// instance, leaving Data null.
        /// </summary>
        public static new MobileResult<T> CreateErrorResult(string errorMessage, Guid errorId, MobileResultMessageCodes code)
        {
            var msg = new MobileResultMessage
            {
                Code = code,
                ErrorId = errorId,
                MessageText = errorMessage,
                MessageType = MobileResultMessageTypes.Error
            };

            return new MobileResult<T>
            {
                WasSuccessful = false,
                Messages = new List<MobileResultMessage>
                {
                    msg
                }
            };
        }

        /// <summary>
        /// Same substring test as the base overload, but both message texts come from
        /// GetMessageText, so the OAuth wording here asks the user to sign in again.
        /// </summary>
        public static new MobileResult<T> CreateErrorResult(Guid errorId, Exception ex)
        {
            MobileResult<T> result = new MobileResult<T> { WasSuccessful = false };

            // If the error was caused by an expired credential, let the user know to re-authenticate
            var strEx = ex.ToString().ToLower();
            if (strEx.Contains("refresh token")
                || strEx.Contains("invalid credentials [401]")
                || strEx.Contains("(401) unauthorized"))
            {
                result.Message = new MobileResultMessage
                {
                    Code = MobileResultMessageCodes.OAuthTokenRefreshRequired,
                    MessageText = MobileResult.GetMessageText(MobileResultMessageCodes.OAuthTokenRefreshRequired),
                    ErrorId = errorId,
                    MessageType = MobileResultMessageTypes.Error
                };
            }
            else
            {
                result.Message = new MobileResultMessage
                {
                    Code = MobileResultMessageCodes.Unknown,
                    MessageText = MobileResult.GetMessageText(MobileResultMessageCodes.Unknown),
                    ErrorId = errorId,
                    MessageType = MobileResultMessageTypes.Error
                };
            }
            return result;
        }

    }

    /// <summary>
    /// A new instance has Code Unknown and MessageType None, the zero values, so the factories
    /// set Error explicitly.
    /// </summary>
    public class MobileResultMessage
    {
        public MobileResultMessageCodes Code { get; set; }

        /// <summary>
        /// Guid.Empty when the factory was not given an error id.
        /// </summary>
        public Guid ErrorId { get; set; }

        public string MessageText { get; set; }

        public MobileResultMessageTypes MessageType { get; set; }
    }
}
