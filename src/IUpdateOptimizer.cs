/// <summary>
/// A car part that PlayerInput ticks from its own Update and FixedUpdate.
/// </summary>
public interface IUpdateOptimizer
{
    void Tick();
    void FixedTick();
}
