using RTG;

namespace TellaDor.Services.TrainingManager
{
    /// <summary>
    /// Set-up of the Runtime Transform Gizmos used by the Training-Manager editor, run once the RTG app prefab is in
    /// the scene and before the move/rotate/scale gizmos are created: the gizmos engine of the scene is made ready
    /// (the RTG package offers no other setting the editor changes).
    /// </summary>
    public static class RTGConfigure
    {
        public static void ConfigureRTG()
        {
            RTGizmosEngine engine = RTGizmosEngine.Get;
            engine.enabled = true;
        }
    }
}
