// The project's header of a recorded session (replay): when it was recorded, who drove, where and with what
// vehicle; in the replay index it also carries the session id of the file.
public class SessionInfo
{
    public string SessionID { get; private set; }
    public string Date { get; private set; }
    public string Hour { get; private set; }
    public string StudentName { get; private set; }
    public string Scenery { get; private set; }
    public string Vehicle { get; private set; }

    public SessionInfo()
    {
        SessionID = string.Empty;
        Date = string.Empty;
        Hour = string.Empty;
        StudentName = string.Empty;
        Scenery = string.Empty;
        Vehicle = string.Empty;
    }

    public SessionInfo(string date, string hour, string studentName, string scenery, string vehicle)
        : this(string.Empty, date, hour, studentName, scenery, vehicle)
    {
    }

    public SessionInfo(string sessionID, string date, string hour, string studentName, string scenery, string vehicle)
    {
        SessionID = sessionID;
        Date = date;
        Hour = hour;
        StudentName = studentName;
        Scenery = scenery;
        Vehicle = vehicle;
    }
}
