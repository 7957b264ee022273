using Client.Utils;

namespace zalroVex
{
    /// <summary>
    /// Level-load state: zalroVexEntry reports each finished level load here.
    /// </summary>
    public class World : Singleton<World>
    {
        public int loadedLevel = -1;

        public void SetLoadEnd(int level)
        {
            loadedLevel = level;
            LogManager.Instance.info("World load end: level {0}", level);
        }
    }
}
