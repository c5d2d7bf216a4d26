/*
 * Input decorator that turns selected axes into accumulated dial values. For a listed axis, each
 * frame's base reading is scaled by frame time and added to a stored value that is kept within a
 * range. Holding the input moves the dial gradually, and releasing it leaves the dial where it
 * stopped. Unlisted axes pass through unchanged. Initialize must run before GetAxis, because
 * Initialize builds the lookup.
 */
using System.Collections.Generic;
using TellaDor;
using TellaDor.Services;
using UnityEngine;

public class DialFilter : InputServiceDecorator
{
    /// <summary>
    /// Maps an axis id to its persistent dial state. Entries live until Dispose.
    /// </summary>
    private Dictionary<int, DialSignal> dialDict;

    public override void Initialize()
    {
        InitDictionary();
        base.Initialize();
    }

    private void InitDictionary()
    {
        dialDict = new Dictionary<int, DialSignal>
        {
            {278, new DialSignal(0, 0 , 1,1) }, 
        };
    }

    public override float GetAxis(int actionAxisId)
    {
        float baseAction = base.GetAxis(actionAxisId);
        if (dialDict.ContainsKey(actionAxisId))
        {
            // Example: axis 278 held at 1 with a deltaTime of 0.02 adds 0.02 per frame, so the
            // value reaches 1 after 50 frames and stays there.
            return dialDict[actionAxisId].Update(baseAction * Time.deltaTime);
        }
        return baseAction;
    }

    public override void Dispose()
    {
        dialDict.Clear();
        dialDict = null;
    }

    private class DialSignal
    {
        public float value;
        private float min;
        private float max;
        private float speed;
            
        public DialSignal(float value , float min , float max , float speed)
        {
            this.value = value;
            this.min = min;
            this.max = max;
            this.speed = speed;
        }

        public float Update(float delta)
        {
            // The value is stored before it is returned, so the next call continues from the
            // clamped result.
            this.value = Mathf.Clamp(value + delta * speed , min , max);
            
            return this.value;
        }
    }

}
