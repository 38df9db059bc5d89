// Stand-in for CodeStage Anti-Cheat Toolkit's ObscuredInt: it holds the value plainly, converts to and from int and gives it
// back from GetDecrypted.
using System;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    [Serializable]
    public struct ObscuredInt : IEquatable<ObscuredInt>, IComparable<ObscuredInt>
    {
        /// <summary>
        /// Reading never checks for tampering here, unlike the toolkit, which reports a changed
        /// value to its running cheating detector.
        /// </summary>
        private int value;

        private ObscuredInt(int value) { this.value = value; }

        public static implicit operator ObscuredInt(int value) => new ObscuredInt(value);
        public static implicit operator int(ObscuredInt value) => value.value;
        public static ObscuredInt operator ++(ObscuredInt v) => new ObscuredInt(v.value + 1);
        public static ObscuredInt operator --(ObscuredInt v) => new ObscuredInt(v.value - 1);

        public bool Equals(ObscuredInt other) => value == other.value;
        public int CompareTo(ObscuredInt other) => value.CompareTo(other.value);
        public override bool Equals(object obj) => obj is ObscuredInt o && Equals(o);
        public override int GetHashCode() => value.GetHashCode();
        public override string ToString() => value.ToString();
        public string ToString(string format) => value.ToString(format);
        public int GetDecrypted() => value;
    }
}
