/*
 * Blocking sleep and polling helpers: each WaitUntilTrue overload re-checks a condition and sleeps
 * between checks until it holds, holding the calling thread the whole time.
 */
using System;
using System.Threading;

namespace MojoSharp.Utils
{
    public static class ThreadUtils
    {
        public static void Sleep(int milliseconds)
        {
            Thread.Sleep(milliseconds);
        }

        public static void Sleep(float seconds)
        {
            // Any fraction of a millisecond is truncated, so 0.0015 seconds sleeps 1 ms.
            Sleep((int) (seconds * 1000));
        }

        public static void Sleep(Func<int> milliseconds)
        {
            Sleep(milliseconds());
        }

        public static void WaitUntilTrue(Func<bool> evaluator, int milliseconds)
        {
            while (!evaluator())
            {
                Sleep(milliseconds);
            }
        }

        public static void WaitUntilTrue(Func<bool> evaluator, Func<int> milliseconds)
        {
            while (!evaluator())
            {
                // The interval delegate is called again on every pass, so the wait between checks
                // can change while waiting.
                Sleep(milliseconds);
            }
        }

        public static void WaitUntilTrue(ref bool evaluator, int milliseconds)
        {
            // The flag is read through the reference on each pass, not captured once.
            while (!evaluator)
            {
                Sleep(milliseconds);
            }
        }

        public static void WaitUntilTrue(ref bool evaluator, Func<int> milliseconds)
        {
            while (!evaluator)
            {
                Sleep(milliseconds);
            }
        }
    }
}
