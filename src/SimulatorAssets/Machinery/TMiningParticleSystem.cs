// What a mining particle emitter of a machine shows: material dug, thrown, pushed, or the dust of the machine moving.
public enum TMiningParticleSystem
{
    DIGGER,
    THROWER,
    PUSHER,
    MOVEMENT
}
