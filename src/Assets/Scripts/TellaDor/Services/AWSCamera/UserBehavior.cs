using System;
using UnityEngine;

// The project's driver-impairment effect on an environment camera: alcohol (BREATHALYZER_LEVEL) makes the view sway,
// tiredness (TIREDNESS_LEVEL) makes it blink shut now and then; the instructor can set or step either level.
namespace TellaDor.Services
{
    public class UserBehavior : MonoBehaviour
    {
        private const float BlinkDuration = 0.25f;

        private Camera cam;
        private Quaternion baseRotation;
        private float blinkTimer;
        private float blinkEnd = -1f;

        public BreathalyzerLevel BreathalyzerLevel { get; private set; }
        public TirednessLevel TirednessLevel { get; private set; }

        public void Init(IContextService contextService, bool readExerciseLevels)
        {
            cam = GetComponent<Camera>();
            baseRotation = transform.localRotation;

            if (!readExerciseLevels || contextService == null || contextService.OriginalExerciseParameteres == null)
                return;

            string value;
            BreathalyzerLevel breathalyzer;
            if (contextService.OriginalExerciseParameteres.TryGetValue("BREATHALYZER_LEVEL", out value) &&
                Enum.TryParse(value, true, out breathalyzer))
                ApplyBreathalyerLevel(breathalyzer);

            TirednessLevel tiredness;
            if (contextService.OriginalExerciseParameteres.TryGetValue("TIREDNESS_LEVEL", out value) &&
                Enum.TryParse(value, true, out tiredness))
                ApplyTirednessLevel(tiredness, true);
        }

        public void ApplyBreathalyerLevel(BreathalyzerLevel level)
        {
            BreathalyzerLevel = level;
            if (level == BreathalyzerLevel.NONE)
                transform.localRotation = baseRotation;
        }

        public void ApplyTirednessLevel(TirednessLevel level, bool restartBlinking)
        {
            TirednessLevel = level;
            if (restartBlinking)
                blinkTimer = 0f;
            if (level == TirednessLevel.NONE)
                EndBlink();
        }

        public void ApplyNextBreathalyerLevel(bool nextLevel)
        {
            ApplyBreathalyerLevel(Step(BreathalyzerLevel, nextLevel));
        }

        public void ApplyNextTirednessLevel(bool nextLevel)
        {
            ApplyTirednessLevel(Step(TirednessLevel, nextLevel), false);
        }

        private static T Step<T>(T current, bool up) where T : struct, Enum
        {
            T[] values = (T[])Enum.GetValues(typeof(T));
            int index = Array.IndexOf(values, current) + (up ? 1 : -1);
            return values[Mathf.Clamp(index, 0, values.Length - 1)];
        }

        private void Update()
        {
            if (BreathalyzerLevel != BreathalyzerLevel.NONE)
            {
                float amplitude = (int)BreathalyzerLevel * 1.5f;
                float t = Time.time;
                transform.localRotation = baseRotation *
                    Quaternion.Euler(Mathf.Sin(t * 0.7f) * amplitude * 0.5f, Mathf.Sin(t * 0.45f) * amplitude, Mathf.Sin(t * 0.3f) * amplitude * 0.3f);
            }

            if (TirednessLevel != TirednessLevel.NONE && cam != null)
            {
                float period = TirednessLevel == TirednessLevel.HIGH ? 4f : 8f;
                blinkTimer += Time.deltaTime;
                if (blinkTimer >= period)
                {
                    blinkTimer = 0f;
                    blinkEnd = Time.time + BlinkDuration;
                    cam.enabled = false;
                }
                else if (blinkEnd >= 0f && Time.time >= blinkEnd)
                {
                    EndBlink();
                }
            }
        }

        private void EndBlink()
        {
            blinkEnd = -1f;
            if (cam != null)
                cam.enabled = true;
        }

        private void OnDisable()
        {
            EndBlink();
        }
    }
}
