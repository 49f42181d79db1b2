namespace DraleTra.LightHouse.GameEngine
{
    /// <summary>
    /// A new manager starts Stopped, as the first member is the default.
    /// </summary>
    public enum GameManagerState
    {
        //the gamemanager always begins in this state
        Stopped,
        //gamestate is running
        Running,
        //gamestate is paused
        Paused
    }
}
