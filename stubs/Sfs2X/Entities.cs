// Stand-in for the SmartFoxServer 2X client API's user and room (Sfs2X.Entities): the logged-in user's id and name, and
// the room a user joined.
namespace Sfs2X.Entities
{
    public class User
    {
        public int Id { get; }
        public string Name { get; }

        public User(int id, string name)
        {
            Id = id;
            Name = name;
        }
    }

    public class Room
    {
        public int Id { get; }
        public string Name { get; }

        public Room(int id, string name)
        {
            Id = id;
            Name = name;
        }
    }
}
