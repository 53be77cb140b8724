// Stand-in for the Anti-Cheat Toolkit's obscured types (CodeStage.AntiCheat.ObscuredTypes): a small working
// replacement. Each type holds its value plainly (no encryption) and offers what src/ uses: the implicit
// conversions to and from its plain type, ++/-- on the numbers, ToString()/ToString(format), equality by value
// (Dictionary keys, List.Contains), and an implicit conversion to Newtonsoft's JToken, which
// src/SaveDataManager.cs relies on in JObject.Add(key, value) and JToken indexer assignments.
// Arithmetic and comparison go through the plain type. Each type has exactly one op_Implicit from its plain
// type, which the engine stand-in calls by reflection to fill serialized fields from data files.
using System;
using Newtonsoft.Json.Linq;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    [Serializable]
    public struct ObscuredInt : IEquatable<ObscuredInt>
    {
        private int mValue;

        public static implicit operator ObscuredInt(int value) { return new ObscuredInt { mValue = value }; }
        public static implicit operator int(ObscuredInt value) { return value.mValue; }
        public static implicit operator JToken(ObscuredInt value) { return new JValue(value.mValue); }
        public static ObscuredInt operator ++(ObscuredInt value) { return value.mValue + 1; }
        public static ObscuredInt operator --(ObscuredInt value) { return value.mValue - 1; }

        public override string ToString() { return mValue.ToString(); }
        public string ToString(string format) { return mValue.ToString(format); }
        public bool Equals(ObscuredInt other) { return mValue == other.mValue; }
        public override bool Equals(object obj) { return obj is ObscuredInt other && Equals(other); }
        public override int GetHashCode() { return mValue.GetHashCode(); }
    }

    [Serializable]
    public struct ObscuredLong : IEquatable<ObscuredLong>
    {
        private long mValue;

        public static implicit operator ObscuredLong(long value) { return new ObscuredLong { mValue = value }; }
        public static implicit operator long(ObscuredLong value) { return value.mValue; }
        public static implicit operator JToken(ObscuredLong value) { return new JValue(value.mValue); }
        public static ObscuredLong operator ++(ObscuredLong value) { return value.mValue + 1; }
        public static ObscuredLong operator --(ObscuredLong value) { return value.mValue - 1; }

        public override string ToString() { return mValue.ToString(); }
        public string ToString(string format) { return mValue.ToString(format); }
        public bool Equals(ObscuredLong other) { return mValue == other.mValue; }
        public override bool Equals(object obj) { return obj is ObscuredLong other && Equals(other); }
        public override int GetHashCode() { return mValue.GetHashCode(); }
    }

    [Serializable]
    public struct ObscuredFloat : IEquatable<ObscuredFloat>
    {
        private float mValue;

        public static implicit operator ObscuredFloat(float value) { return new ObscuredFloat { mValue = value }; }
        public static implicit operator float(ObscuredFloat value) { return value.mValue; }
        public static implicit operator JToken(ObscuredFloat value) { return new JValue(value.mValue); }
        public static ObscuredFloat operator ++(ObscuredFloat value) { return value.mValue + 1; }
        public static ObscuredFloat operator --(ObscuredFloat value) { return value.mValue - 1; }

        public override string ToString() { return mValue.ToString(); }
        public string ToString(string format) { return mValue.ToString(format); }
        public bool Equals(ObscuredFloat other) { return mValue.Equals(other.mValue); }
        public override bool Equals(object obj) { return obj is ObscuredFloat other && Equals(other); }
        public override int GetHashCode() { return mValue.GetHashCode(); }
    }

    [Serializable]
    public struct ObscuredDouble : IEquatable<ObscuredDouble>
    {
        private double mValue;

        public static implicit operator ObscuredDouble(double value) { return new ObscuredDouble { mValue = value }; }
        public static implicit operator double(ObscuredDouble value) { return value.mValue; }
        public static implicit operator JToken(ObscuredDouble value) { return new JValue(value.mValue); }
        public static ObscuredDouble operator ++(ObscuredDouble value) { return value.mValue + 1; }
        public static ObscuredDouble operator --(ObscuredDouble value) { return value.mValue - 1; }

        public override string ToString() { return mValue.ToString(); }
        public string ToString(string format) { return mValue.ToString(format); }
        public bool Equals(ObscuredDouble other) { return mValue.Equals(other.mValue); }
        public override bool Equals(object obj) { return obj is ObscuredDouble other && Equals(other); }
        public override int GetHashCode() { return mValue.GetHashCode(); }
    }

    [Serializable]
    public struct ObscuredBool : IEquatable<ObscuredBool>
    {
        private bool mValue;

        public static implicit operator ObscuredBool(bool value) { return new ObscuredBool { mValue = value }; }
        public static implicit operator bool(ObscuredBool value) { return value.mValue; }
        public static implicit operator JToken(ObscuredBool value) { return new JValue(value.mValue); }

        public override string ToString() { return mValue.ToString(); }
        public bool Equals(ObscuredBool other) { return mValue == other.mValue; }
        public override bool Equals(object obj) { return obj is ObscuredBool other && Equals(other); }
        public override int GetHashCode() { return mValue.GetHashCode(); }
    }

    // A struct, so it is a value like the others. Never assigned, it reads as "", as a string field that Unity
    // serializes does; `==` with a string compares the text through the conversion to string.
    [Serializable]
    public struct ObscuredString : IEquatable<ObscuredString>
    {
        private string mValue;

        public static implicit operator ObscuredString(string value) { return new ObscuredString { mValue = value }; }
        public static implicit operator string(ObscuredString value) { return value.mValue ?? ""; }
        public static implicit operator JToken(ObscuredString value) { return new JValue(value.mValue ?? ""); }

        public int Length { get { return (mValue ?? "").Length; } }

        public override string ToString() { return mValue ?? ""; }
        public bool Equals(ObscuredString other) { return (mValue ?? "") == (other.mValue ?? ""); }
        public override bool Equals(object obj) { return obj is ObscuredString other && Equals(other); }
        public override int GetHashCode() { return (mValue ?? "").GetHashCode(); }
    }
}

namespace CodeStage.AntiCheat
{
    // src/MonsterMoveColliderChecker.cs writes `using CodeStage.AntiCheat;` and uses nothing from it; a `using`
    // needs the namespace to exist, so this empty type declares it.
    internal static class NamespacePlaceholder { }
}

namespace CodeStage
{
    // src/ExpendabilityBuffItemInfo.cs writes `using CodeStage;` and uses nothing from it; a `using` needs the
    // namespace to exist, so this empty type declares it.
    internal static class NamespacePlaceholder { }
}
