/*
 * Wraps Timing.WaitForSeconds for coroutine yields, returns 0 as the next-frame wait, and holds a
 * result box.
 */
using MovementEffects;
using UnityEngine;

public class CoroutineResult<T>
{
    public T result;
}

public class CoroutineUtils
{
    public static float WaitForSeconds(float waitTime)
    {
        return Timing.WaitForSeconds(waitTime);
    }

    public static float WaitForTheNextFrame()
    {
        return 0;
    }
}
