// The project's traffic car navigation (iTS): the lanes, waypoints and path the traffic AI follows.
public class SMKTrafficNavigator : TSNavigation
{
}
