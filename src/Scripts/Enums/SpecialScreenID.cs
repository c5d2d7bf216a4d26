// The project's special screens (SpecialScreenService).
public enum SpecialScreenID { PassengerCam, Video }
