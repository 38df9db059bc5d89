// Stand-in for the SmartFoxServer 2X client API's requests (Sfs2X.Requests): the login to a zone and an extension request
// (a command with its data object, to the zone or to a room).
using Sfs2X.Entities;
using Sfs2X.Entities.Data;

namespace Sfs2X.Requests
{
    public interface IRequest { }

    public class LoginRequest : IRequest
    {
        public string UserName { get; }
        public string Password { get; }
        public string ZoneName { get; }

        public LoginRequest(string userName, string password, string zoneName)
        {
            UserName = userName;
            Password = password;
            ZoneName = zoneName;
        }
    }

    public class ExtensionRequest : IRequest
    {
        public string ExtCmd { get; }
        public ISFSObject Params { get; }
        public Room Room { get; }

        public ExtensionRequest(string extCmd, ISFSObject parameters, Room room = null)
        {
            ExtCmd = extCmd;
            Params = parameters ?? new SFSObject();
            Room = room;
        }
    }
}
