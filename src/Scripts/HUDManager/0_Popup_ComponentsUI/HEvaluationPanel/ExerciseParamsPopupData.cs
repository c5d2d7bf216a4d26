/*
 * Popup data for an exercise's parameters. The title and message come from the exercise template
 * whenever both the configuration and its template are non-null, and otherwise from values given
 * through the setters.
 */
using System.Collections.Generic;

namespace TellaDor.HUD
{
    public class ExerciseParamsPopupData : PopUpData
    {
        public Dictionary<string, string> Params;
        public IExerciseConfiguration ExerciseConfiguration;

        private string _title;
        public override string title
        {
            get {
                if (ObjectUtil.IsNotNull(this.ExerciseConfiguration) && ObjectUtil.IsNotNull(this.ExerciseConfiguration.ExerciseTemplate))
                    return this.ExerciseConfiguration.ExerciseTemplate.Title;
                else return _title;
            }
            // The assigned value is always kept, but stays hidden while a template is present.
            set { _title = value; }
        }

        private string _message;
        public override string message
        {
            get {
                if (ObjectUtil.IsNotNull(this.ExerciseConfiguration) && ObjectUtil.IsNotNull(this.ExerciseConfiguration.ExerciseTemplate))
                    return this.ExerciseConfiguration.ExerciseTemplate.Description;
                else return _message; }
            set { _message = value; }
        }

    }
}
