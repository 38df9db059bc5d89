// Stand-in for the SmartFoxServer 2X client API's events (Sfs2X.Core): an event's type and its named parameters, and the
// listener delegate that the client object calls.
using System.Collections.Generic;

namespace Sfs2X.Core
{
    public delegate void EventListenerDelegate(BaseEvent evt);

    public class BaseEvent
    {
        public string Type { get; }
        public IDictionary<string, object> Params { get; }

        public BaseEvent(string type, IDictionary<string, object> args)
        {
            Type = type;
            Params = args ?? new Dictionary<string, object>();
        }
    }

    public class SFSEvent : BaseEvent
    {
        public const string CONNECTION = "connection";
        public const string CONNECTION_LOST = "connectionLost";
        public const string LOGIN = "login";
        public const string LOGIN_ERROR = "loginError";
        public const string ROOM_JOIN = "roomJoin";
        public const string EXTENSION_RESPONSE = "extensionResponse";
        public const string PROXIMITY_LIST_UPDATE = "proximityListUpdate";
        public const string MMOITEM_VARIABLES_UPDATE = "mmoItemVariablesUpdate";

        public SFSEvent(string type, IDictionary<string, object> args) : base(type, args) { }
    }
}
