using System;
using System.Net;
using System.Net.Http;

namespace ElroTra.Mobile.Data.Exceptions
{
    /// <summary>
    /// Occurs when a request returns an unsuccessful response.
    /// </summary>
    public class HttpErrorException : Exception
    {
        /// <summary>
        /// Gets or sets the status code for the response.
        /// </summary>
        /// <value>The status code.</value>
        public HttpStatusCode StatusCode { get; set; }

        /// <summary>
        /// Gets or sets the content for the response.
        /// </summary>
        /// <value>The content.</value>
        public string Content { get; set; }

        /// <summary>
        /// Gets or sets the data that was in the post body.
        /// </summary>
        /// <value>The post data.</value>
        public string PostData { get; set; }

        /// <summary>
        /// Gets or sets the description of the response.
        /// </summary>
        /// <value>The response description.</value>
        public string ReasonPhrase { get; set; }

        /// <summary>
        /// Gets or sets the server error identifier.
        /// </summary>
        /// <value>The server error identifier.</value>
        public Guid? ServerErrorId { get; set; }

        /// <summary>
        /// Gets or sets the URL that the request was for.
        /// </summary>
        /// <value>The URL.</value>
        public string Url { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="HttpErrorException" /> class.
        /// </summary>
        /// <param name="content">The content in the response.</param>
        /// <param name="url">The url that the request was for.</param>
        /// <param name="response">Information about the response.</param>
        /// <param name="postData">The data that was in the post body.</param>
        /// <param name="serverErrorId">The server error identifier.</param>
        public HttpErrorException(string content, string url, HttpResponseMessage response, string postData = "", Guid? serverErrorId = null)
        {
            // Content and url are stored as given, so either may be null.
            Content = content;
            // An explicit null post body becomes an empty string, so PostData is never null.
            PostData = postData ?? "";
            // The response must not be null: its reason phrase and status code are copied here,
            // and a null throws before any of the remaining properties are set.
            ReasonPhrase = response.ReasonPhrase;
            // Stays null unless the caller supplies an identifier.
            ServerErrorId = serverErrorId;
            StatusCode = response.StatusCode;
            Url = url;
        }
    }
}
