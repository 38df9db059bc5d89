// Stand-in for the SmartFoxServer 2X client API's data objects (Sfs2X.Entities.Data: ISFSObject, SFSObject), the
// typed key/value object in which the game server sends its data. Each value keeps the type it was put with: a getter
// of another type throws InvalidCastException; a key that is not there reads as the type's default (0, false, null).
// GetDump prints the object, a key a line, nested objects indented.
using System.Collections.Generic;
using System.Linq;

namespace Sfs2X.Entities.Data
{
    public interface ISFSObject
    {
        bool ContainsKey(string key);
        int GetInt(string key);
        float GetFloat(string key);
        bool GetBool(string key);
        long GetLong(string key);
        string GetUtfString(string key);
        ByteArray GetByteArray(string key);
        ISFSObject GetSFSObject(string key);
        ISFSArray GetSFSArray(string key);
        void PutInt(string key, int value);
        void PutFloat(string key, float value);
        void PutBool(string key, bool value);
        void PutLong(string key, long value);
        void PutUtfString(string key, string value);
        void PutByteArray(string key, ByteArray value);
        void PutSFSObject(string key, ISFSObject value);
        void PutSFSArray(string key, ISFSArray value);
        string GetDump();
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
        public long GetLong(string key) { return Get<long>(key); }
        public string GetUtfString(string key) { return Get<string>(key); }
        public ByteArray GetByteArray(string key) { return Get<ByteArray>(key); }
        public ISFSObject GetSFSObject(string key) { return Get<ISFSObject>(key); }
        public ISFSArray GetSFSArray(string key) { return Get<ISFSArray>(key); }

        public void PutInt(string key, int value) { values[key] = value; }
        public void PutFloat(string key, float value) { values[key] = value; }
        public void PutBool(string key, bool value) { values[key] = value; }
        public void PutLong(string key, long value) { values[key] = value; }
        public void PutUtfString(string key, string value) { values[key] = value; }
        public void PutByteArray(string key, ByteArray value) { values[key] = value; }
        public void PutSFSObject(string key, ISFSObject value) { values[key] = value; }
        public void PutSFSArray(string key, ISFSArray value) { values[key] = value; }

        public string GetDump() { return Dump(string.Empty); }

        internal string Dump(string indent)
        {
            return string.Concat(values.Select(v => indent + v.Key + ": " + (v.Value is SFSObject o ? "\n" + o.Dump(indent + "  ")
                : v.Value is ByteArray b ? "byte[" + b.Bytes.Length + "]\n" : v.Value + "\n")));
        }
    }

    // Raw bytes of the game server's data.
    public class ByteArray
    {
        public byte[] Bytes { get; }

        public ByteArray(byte[] bytes) { Bytes = bytes; }
    }
}
