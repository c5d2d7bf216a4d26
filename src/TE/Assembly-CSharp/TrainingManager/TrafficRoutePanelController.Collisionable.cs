// The other half of TrafficRoutePanelController: whether the traffic route's vehicles collide, as set with the
// panel's toggle (the route's data holds no such setting, so the panel keeps it).
public partial class TrafficRoutePanelController
{
    private bool collisionable;

    private void SetCollisionable(bool value)
    {
        collisionable = value;
        NotifyRouteModified();
    }
}
