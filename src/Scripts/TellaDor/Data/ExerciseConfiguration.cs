using TrainingManager;

// The project's configuration of the exercise being run: its template plus the id, title and description the run
// was given (each falls back to the template's while not set).
namespace TellaDor
{
    public interface IExerciseConfiguration
    {
        IExerciseTemplate ExerciseTemplate { get; set; }
        string Id { get; set; }
        string Title { get; set; }
        string Description { get; set; }
        TmExercise TrainingManagerExercise { get; }
    }

    public class ExerciseConfiguration : IExerciseConfiguration
    {
        private string _id;
        private string _title;
        private string _description;

        public ExerciseConfiguration()
        {
        }

        public ExerciseConfiguration(IExerciseTemplate template)
        {
            ExerciseTemplate = template;
        }

        public IExerciseTemplate ExerciseTemplate { get; set; }

        public string Id
        {
            get { return _id ?? (ExerciseTemplate == null ? null : ExerciseTemplate.Id); }
            set { _id = value; }
        }

        public string Title
        {
            get { return _title ?? (ExerciseTemplate == null ? null : ExerciseTemplate.Title); }
            set { _title = value; }
        }

        public string Description
        {
            get { return _description ?? (ExerciseTemplate == null ? null : ExerciseTemplate.Description); }
            set { _description = value; }
        }

        public TmExercise TrainingManagerExercise
        {
            get { return ExerciseTemplate == null ? null : ExerciseTemplate.TrainingManagerExercise; }
        }
    }
}
