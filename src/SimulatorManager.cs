/// <summary>
/// The arena's manager object; VoxelArenaManager and PowerUpManagerVoxel sit beside it.
/// </summary>
public class SimulatorManager : ALRORIOSingleton<SimulatorManager>
{
}
