/*
 * Measures the time from construction until Dispose, normally through a using block. It then logs
 * the total and the average over numTest.
 */
using System;
using System.Diagnostics;
using UnityEngine;
using Debug = UnityEngine.Debug;

public class CustomTimer : IDisposable
{
    private readonly string timerName;
    private readonly int numTest;
    private readonly Stopwatch watch; // It uses the high resolution timer system

	public CustomTimer(string timerName, int numTest)
	{
		this.timerName = timerName;
		// Zero or negative counts become 1, so the division in Dispose has a nonzero divisor.
		this.numTest = (numTest > 0) ? numTest : 1;
		watch = Stopwatch.StartNew();
	}

	public void Dispose()
	{
        watch.Stop();
		// ElapsedMilliseconds is whole milliseconds, so 1234 ms for 1000 tests logs "1234.00 ms
		// total, 1.234000 ms per test".
		float elapsed = watch.ElapsedMilliseconds;
        Debug.Log(String.Format("{0} finished: {1:0.00} ms total, {2:0.000000} ms per test for {3} tests", timerName, elapsed, elapsed / numTest, numTest));
	}
}
