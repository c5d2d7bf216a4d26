namespace RouteCreator
{
    /// <summary>
    /// What a traffic route's vehicles do at the end of the route (RouteInfo.loopType, set from the traffic route
    /// panel's repetition modes: 0 disappear, 1 stop, 2 start the route again).
    /// </summary>
    public static class LoopType
    {
        public const int LOOP = 2;
    }
}
