// Stand-in for the SmartFoxServer 2X client API's MMO item variables (Sfs2X.Entities.Variables): a named value of a
// world item that the server keeps up to date.
namespace Sfs2X.Entities.Variables
{
    public interface IMMOItemVariable
    {
        string Name { get; }
        int GetIntValue();
    }

    public class MMOItemVariable : IMMOItemVariable
    {
        private readonly object value;

        public string Name { get; }

        public MMOItemVariable(string name, object value)
        {
            Name = name;
            this.value = value;
        }

        public int GetIntValue() => (int)value;
    }
}
