namespace TrainingManager
{
    /// <summary>
    /// The kind of an exercise resource (TMResource.Type holds it as an int).
    /// </summary>
    public enum ResourceType
    {
        Image,
        Video
    }
}
