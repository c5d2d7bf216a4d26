// The project's kinds of loose cargo (machinery containers and unload zones).
public enum CargoType { SAND, ROCK }
