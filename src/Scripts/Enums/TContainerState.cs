// The project's machinery container (bucket/blade) states.
public enum TContainerState { HOLD, DIGG, PUSH, THROW }
