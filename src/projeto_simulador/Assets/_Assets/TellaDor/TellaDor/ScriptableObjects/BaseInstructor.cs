// The project's instructor profile: the identity and fingerprint data a login fills and Reset clears.
namespace TellaDor
{
    public class BaseInstructor : IInstructor
    {
        public string ID { get; set; }
        public string CPF { get; set; }
        public string FingerprintTextFIR { get; set; }
        public string FingerprintBase64JPG { get; set; }
        public string FingerprintBase64WSQ { get; set; }

        public virtual void Reset()
        {
            ID = string.Empty;
            CPF = string.Empty;
            FingerprintTextFIR = string.Empty;
            FingerprintBase64JPG = string.Empty;
            FingerprintBase64WSQ = string.Empty;
        }
    }
}
