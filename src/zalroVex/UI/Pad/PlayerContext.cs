using Client.Utils;

namespace zalroVex.UI.Pad
{
    /// <summary>
    /// Whether each help tip still shows, one flag per TipsTypeEnum value; all show until the user
    /// ticks "don't show again".
    /// </summary>
    public class PlayerContext : MonoSingleton<PlayerContext>
    {
        public bool[] ishows = { true, true, true, true, true };
    }
}
