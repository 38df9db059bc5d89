// Stand-in for the SmartFoxServer 2X client API's data objects (Sfs2X.Entities.Data: ISFSObject, SFSObject), the
// typed key/value object in which the game server sends its data. Each value keeps the type it was put with: a getter
// of another type throws InvalidCastException; a key that is not there reads as the type's default (0, false, null).
using System.Collections.Generic;

namespace Sfs2X.Entities.Data
{
    public interface ISFSObject
    {
        bool ContainsKey(string key);
        int GetInt(string key);
        float GetFloat(string key);
        bool GetBool(string key);
        ISFSObject GetSFSObject(string key);
        ISFSArray GetSFSArray(string key);
        void PutInt(string key, int value);
        void PutFloat(string key, float value);
        void PutBool(string key, bool value);
        void PutSFSObject(string key, ISFSObject value);
        void PutSFSArray(string key, ISFSArray value);
    }

    public class SFSObject : ISFSObject
    {
        private readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public bool ContainsKey(string key) { return values.ContainsKey(key); }

        private T Get<T>(string key)
        {
            object value;
            return values.TryGetValue(key, out value) ? (T)value : default(T);
        }

        public int GetInt(string key) { return Get<int>(key); }
        public float GetFloat(string key) { return Get<float>(key); }
        public bool GetBool(string key) { return Get<bool>(key); }
        public ISFSObject GetSFSObject(string key) { return Get<ISFSObject>(key); }
        public ISFSArray GetSFSArray(string key) { return Get<ISFSArray>(key); }

        public void PutInt(string key, int value) { values[key] = value; }
        public void PutFloat(string key, float value) { values[key] = value; }
        public void PutBool(string key, bool value) { values[key] = value; }
        public void PutSFSObject(string key, ISFSObject value) { values[key] = value; }
        public void PutSFSArray(string key, ISFSArray value) { values[key] = value; }
    }
}
