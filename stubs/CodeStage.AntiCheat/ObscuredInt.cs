// Stand-in for the Anti-Cheat Toolkit's ObscuredInt (CodeStage.AntiCheat.ObscuredTypes): an int kept
// in memory only as its value XOR a key.
using System;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    public struct ObscuredInt : IEquatable<ObscuredInt>
    {
        // Key given to values made from now on (and by ApplyNewCryptoKey).
        private static int sCryptoKey = 444444;
        private static readonly Random sRandom = new Random();

        // The default struct (key 0, hidden 0) holds 0.
        private int mKey;
        private int mHidden;

        private ObscuredInt(int value, int key)
        {
            mKey = key;
            mHidden = value ^ key;
        }

        public static void SetNewCryptoKey(int newKey)
        {
            sCryptoKey = newKey;
        }

        // Re-encrypts the value with the current static key.
        public void ApplyNewCryptoKey()
        {
            if (mKey != sCryptoKey)
            {
                this = new ObscuredInt(GetDecrypted(), sCryptoKey);
            }
        }

        // Re-encrypts the value with a new random key of its own.
        public void RandomizeCryptoKey()
        {
            int value = GetDecrypted();
            int key;
            lock (sRandom)
            {
                key = sRandom.Next(int.MinValue, int.MaxValue);
            }
            this = new ObscuredInt(value, key);
        }

        public int GetDecrypted()
        {
            return mHidden ^ mKey;
        }

        public static implicit operator ObscuredInt(int value)
        {
            return new ObscuredInt(value, sCryptoKey);
        }

        public static implicit operator int(ObscuredInt value)
        {
            return value.GetDecrypted();
        }

        public bool Equals(ObscuredInt other)
        {
            return GetDecrypted() == other.GetDecrypted();
        }

        public override bool Equals(object obj)
        {
            return obj is ObscuredInt other && Equals(other);
        }

        public override int GetHashCode()
        {
            return GetDecrypted().GetHashCode();
        }

        public override string ToString()
        {
            return GetDecrypted().ToString();
        }
    }
}
