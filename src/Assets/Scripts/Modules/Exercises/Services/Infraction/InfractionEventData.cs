// The project's infraction notice: which infraction, its category, how many times it happened, the text key that
// describes it and the exercise time it happened at.
namespace TellaDor.Services.Infraction
{
    public enum Category
    {
        Infraction,
        Praxis
    }

    public class InfractionEventData
    {
        public InfractionId Id { get; private set; }
        public Category Category { get; private set; }
        public int Count { get; private set; }
        public string LocutionKey { get; private set; }
        public float Time { get; private set; }

        public InfractionEventData(InfractionId id, Category category, int count, string locutionKey, float time)
        {
            Id = id;
            Category = category;
            Count = count;
            LocutionKey = locutionKey;
            Time = time;
        }
    }
}
