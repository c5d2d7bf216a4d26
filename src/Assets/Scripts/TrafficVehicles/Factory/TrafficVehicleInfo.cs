namespace VehicleFactory
{
    /// <summary>
    /// The kinds of traffic entity the traffic vehicle factory builds. Routes store them as ints.
    /// </summary>
    public static class TrafficVehicleInfo
    {
        public enum Id
        {
            Golf,
            CRV,
            Mixta3CX,
            Ambulance,
            Train,
            Pedestrian
        }
    }
}
