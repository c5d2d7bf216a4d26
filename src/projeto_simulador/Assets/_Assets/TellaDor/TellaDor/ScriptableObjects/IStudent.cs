using UnityEngine;

// The project's people in a session: the fingerprint and id data both share, the student profile and the instructor.
namespace TellaDor
{
    public enum GenderEnum
    {
        MALE,
        FEMALE
    }

    public interface IFingerPrintInfo
    {
        string ID { get; set; }
        string CPF { get; set; }
        string FingerprintTextFIR { get; set; }
        string FingerprintBase64JPG { get; set; }
        string FingerprintBase64WSQ { get; set; }
    }

    public interface IStudent : IFingerPrintInfo
    {
        Texture2D PhotoTexture { get; set; }
        string Photo { get; set; }
        string Name { get; set; }
        GenderEnum Gender { get; set; }
        int Age { get; set; }
        string ZIP { get; set; }

        void Reset();
    }

    public interface IInstructor : IFingerPrintInfo
    {
        void Reset();
    }
}
