/*
 * Holds only a constant sensor id, 18, for the bat class.
 */
using UnityEngine;

namespace PnMobile
{
    public class NcBaseballBat
    {
        public const int SenserId = 18;

    }
}
