/*
 * Subclass of SmartTerrainTrackerAbstractBehaviour that declares no members of its own.
 */
namespace Vuforia
{
    public class SmartTerrainTrackerBehaviour : SmartTerrainTrackerAbstractBehaviour
    {
    }
}
