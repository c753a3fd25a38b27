// Stand-in for the anti-cheat toolkit (ObscuredInt, SpeedHackDetector): plain. Own code, not the toolkit's.
using System;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    /// <summary>An int kept XORed with a key, beside a plain check copy; a read where they disagree is cheating.</summary>
    public struct ObscuredInt
    {
        public static Action onCheatingDetected;

        private static readonly Random sKeys = new Random();
        private static bool sDetected;

        private int mKey;
        private int mHidden;
        private int mCheck;

        private ObscuredInt(int value)
        {
            mKey = sKeys.Next(1, int.MaxValue);
            mHidden = value ^ mKey;
            mCheck = value;
        }

        private int Read()
        {
            int value = mHidden ^ mKey;
            if (value != mCheck && !sDetected)
            {
                // Called once per run, as the game freezes on it.
                sDetected = true;
                if (onCheatingDetected != null)
                {
                    onCheatingDetected();
                }
            }
            return value;
        }

        public static implicit operator ObscuredInt(int value)
        {
            return new ObscuredInt(value);
        }

        public static implicit operator int(ObscuredInt value)
        {
            return value.Read();
        }

        public static ObscuredInt operator ++(ObscuredInt input)
        {
            return new ObscuredInt(input.Read() + 1);
        }

        public static ObscuredInt operator --(ObscuredInt input)
        {
            return new ObscuredInt(input.Read() - 1);
        }

        public override string ToString()
        {
            return Read().ToString();
        }

        internal static void HostReset()
        {
            onCheatingDetected = null;
            sDetected = false;
        }
    }
}

namespace CodeStage.AntiCheat.Detectors
{
    /// <summary>Keeps the callback; nothing here can speed up the stand-in clock, so it is never called.</summary>
    public static class SpeedHackDetector
    {
        public static Action Callback { get; private set; }

        public static void StartDetection(Action callback)
        {
            Callback = callback;
        }

        internal static void HostReset()
        {
            Callback = null;
        }
    }
}
