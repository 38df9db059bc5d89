// Stand-in for the SmartFoxServer 2X client API's data arrays (Sfs2X.Entities.Data: ISFSArray, SFSArray): an ordered
// list of the game server's data objects, read by index or walked in order.
using System.Collections;
using System.Collections.Generic;

namespace Sfs2X.Entities.Data
{
    public interface ISFSArray : IEnumerable
    {
        int Size();
        ISFSObject GetSFSObject(int index);
        void AddSFSObject(ISFSObject value);
    }

    public class SFSArray : ISFSArray
    {
        private readonly List<object> items = new List<object>();

        public int Size() { return items.Count; }
        public ISFSObject GetSFSObject(int index) { return (ISFSObject)items[index]; }
        public void AddSFSObject(ISFSObject value) { items.Add(value); }
        public IEnumerator GetEnumerator() { return items.GetEnumerator(); }
    }
}
