namespace DraleTra.LightHouse.GameEngine.GameObjects.Projectors
{
    public enum ProjectorState
    {
        //currently, the difference between Resting and PreFire is kind of weird, maybe they should be one state
        Resting,
        PreFire,
        ShouldFire
    }
}
