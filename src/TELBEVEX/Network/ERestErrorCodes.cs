/*
 * REST error codes with explicit values grouped by range: under 100 for request and auth errors,
 * 100 for SQL, 1000s for accounts, 9993 to 9999 for connection, parsing, timeout and URL failures.
 */
namespace TELBEVEX.Network
{
    public enum ERestErrorCodes
    {
        /// <summary>
        /// None is -1, kept apart from Undefined, which is the enum's zero default.
        /// </summary>
        None = -1,
        
        Undefined = 0,

        InvalidRequestError = 2,
        InternalServerError = 3,
        NotFoundError = 4,
        AuthenticationError = 10,
        AccessDeniedError = 11,
        OAuth2Error = 12,
        InvalidTokenError = 13,
        InvalidApiVersion = 14,

        SQLError = 100,

        AccountNotFoundError = 1000,
        AccountCreationError = 1001,
        AccountUpdateError = 1002,
        FacebookIDAlreadyExistsError = 1003,

        //Net Layer
        CannotConnectHost = 9993,
        CannotResolveHost = 9994,
        NoInternetConnection = 9995,

        ParsingError = 9996,
        TimeOut = 9997,

        InvalidURL = 9998,
        WebRequestError = 9999,
    }
}
