/*
 * Plain holder for a hub's address, serial number and frequency band.
 */
using System;

namespace PnMobile
{
    public class SensorHubData
    {
        public UInt32 address;
        public String serialNumber;
        public UInt32 frequencyBand;
    }
}
