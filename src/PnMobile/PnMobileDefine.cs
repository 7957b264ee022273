/*
 * Enums for body-size measurement nodes and for avatar and source device kinds, plus an interface
 * whose implementers receive position-state changes.
 */
namespace PnMobile
{
    public enum HumanSizeNode
    {
        Head = 0,
        Neck = 1,
        Body = 2,
        ShoulderWidth = 3,
        UpperArm = 4,
        Forearm = 5,
        Palm = 6,
        HipWidth = 7,
        UpperLeg = 8,
        LowerLeg = 9,
        HeelHeight = 10,
        FootLength = 11,
        /// <summary>
        /// Max equals 12, the count of real nodes, so it can size an array indexed by the other
        /// members.
        /// </summary>
        Max = 12,
    }

    public enum NcLibAvatarType
    {
        robot = 0,
        film = 1,
    }

    public enum NcSourceDeviceType
    {
        legacy = 0,
        neuron = 1,
        unknown = 2,
        waistband = 3,
        trance = 4,
        glove = 5,
    }

    public interface OnAtsPosStateChangeHandler
    {
        void OnSetAtsState(NcAtsPosData.AtsPosState state);
    }
}
