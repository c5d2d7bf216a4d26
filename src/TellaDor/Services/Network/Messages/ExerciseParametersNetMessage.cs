using System.Collections.Generic;
using TellaDor.Configuration;
using UnityEngine.Networking;

// The project's message carrying the running exercise to the instructor station: the template id, the run's
// id/title/description and the modified exercise parameters. The template itself is looked up on arrival
// (NetExerciseConfigurationPlugin), so only its id travels.
namespace TellaDor.Services.Network.Messages
{
    public class ExerciseParametersNetMessage : BaseNetMessage
    {
        public IExerciseConfiguration ExerciseConfiguration { get; private set; }
        public Dictionary<string, string> ExerciseParameters { get; private set; }

        public ExerciseParametersNetMessage()
        {
            ExerciseParameters = new Dictionary<string, string>();
        }

        public ExerciseParametersNetMessage(IExerciseConfiguration exerciseConfiguration, Dictionary<string, string> exerciseParameters)
        {
            ExerciseConfiguration = exerciseConfiguration;
            ExerciseParameters = exerciseParameters ?? new Dictionary<string, string>();
        }

        public override void Serialize(NetworkWriter writer)
        {
            IExerciseTemplate template = ExerciseConfiguration == null ? null : ExerciseConfiguration.ExerciseTemplate;
            writer.Write(template == null ? string.Empty : template.Id ?? string.Empty);
            writer.Write(ExerciseConfiguration == null ? string.Empty : ExerciseConfiguration.Id ?? string.Empty);
            writer.Write(ExerciseConfiguration == null ? string.Empty : ExerciseConfiguration.Title ?? string.Empty);
            writer.Write(ExerciseConfiguration == null ? string.Empty : ExerciseConfiguration.Description ?? string.Empty);
            writer.Write(ExerciseParameters.Count);
            foreach (KeyValuePair<string, string> parameter in ExerciseParameters)
            {
                writer.Write(parameter.Key);
                writer.Write(parameter.Value ?? string.Empty);
            }
        }

        public override void Deserialize(NetworkReader reader)
        {
            ExerciseTemplate template = new ExerciseTemplate();
            template.Id = reader.ReadString();
            ExerciseConfiguration configuration = new ExerciseConfiguration(template);
            configuration.Id = reader.ReadString();
            configuration.Title = reader.ReadString();
            configuration.Description = reader.ReadString();
            ExerciseConfiguration = configuration;

            int count = reader.ReadInt32();
            ExerciseParameters = new Dictionary<string, string>(count);
            for (int i = 0; i < count; i++)
            {
                string key = reader.ReadString();
                ExerciseParameters[key] = reader.ReadString();
            }
        }
    }
}
