/*
 * Contract for filtering sensors by id and reporting a sensor combination mode and an active
 * sensor count.
 */
using Com.Torvafen.PNLib;

namespace Com.Torvafen.PNLib
{
    public interface IPNSensorFilter
    {
        bool Ignore(int sensorid);
        PNLibCSharpImporter.SensorCombinationModes GetSensorMode();
        int GetExceptingActiveSensorCount();
    }
}
