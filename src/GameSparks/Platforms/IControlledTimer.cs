/*
 * Adds an Update taking a tick count to the IGameSparksTimer contract.
 */
namespace GameSparks.Platforms
{
    public interface IControlledTimer : IGameSparksTimer
    {
        void Update(long ticks);
    }
}
