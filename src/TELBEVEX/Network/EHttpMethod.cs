namespace TELBEVEX.Network
{
    /// <summary>
    /// Http request methods
    /// </summary>
    public enum EHttpMethod
    {
        /// <summary>
        /// Default value; a request still holding it has no method set.
        /// </summary>
        Undefined,

        /// <summary>
        /// Requests using POST are never cached and do not remain in browser history.
        /// </summary>
        POST,

        /// <summary>
        /// Requests using GET may be cached by the browser, and cause no change to data on the server.
        /// </summary>
        GET
    }
}
