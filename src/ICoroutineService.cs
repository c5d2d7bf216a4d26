using System;
using System.Collections.Generic;
using MovementEffects;

// The project's coroutine runner (CoroutineService): coroutines grouped by owner so an owner's can be stopped together.
namespace TellaDor.Services
{
    public interface ICoroutineService : IGlobalService
    {
        void CallDelayed(float delay, Action action);
        IEnumerator<float> StartCoroutine(object obj, IEnumerator<float> coroutine);
        IEnumerator<float> StartCoroutine(object obj, IEnumerator<float> coroutine, Segment segment);
        float WaitUntilDone(object obj, IEnumerator<float> coroutine);
        void StopCoroutine(object obj, IEnumerator<float> coroutine);
        void StopAllCoroutines(object obj);
    }
}
