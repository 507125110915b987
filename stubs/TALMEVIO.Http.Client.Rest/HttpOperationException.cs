// Stand-in for the maker's TALMEVIO.Http.Client.Rest.HttpOperationException: raised by RestClient
// when the server answers with a failed status, carrying that status and the response body.
using System;
using System.Net;

namespace TALMEVIO.Http.Client.Rest
{
    public class HttpOperationException : Exception
    {
        public HttpOperationException(HttpStatusCode statusCode, string responseContent)
            : base($"Operation returned an invalid status code '{statusCode}'")
        {
            StatusCode = statusCode;
            ResponseContent = responseContent;
        }

        public HttpStatusCode StatusCode { get; }

        public string ResponseContent { get; }
    }
}
