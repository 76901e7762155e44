/*
 * Lists the game's possible states: paused, running, dead and level end.
 */
namespace Data
{
    public enum GameState
    {
        Paused,
        Running,
        Dead,
        LevelEnd
    }
}
