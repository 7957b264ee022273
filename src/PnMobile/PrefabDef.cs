/*
 * Holds a constant path used to locate a sensor cube prefab.
 */
namespace PnMobile
{
    //资源路径
    public class PrefabDef
    {
        public const string SensorCube3 = "NoMoveFolder/Prefab/SensorCube3";
    }
}
