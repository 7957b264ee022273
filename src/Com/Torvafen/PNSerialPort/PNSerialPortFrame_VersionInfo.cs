/*
 * Defines a four-part version number decoded from three packed bytes, plus hub and combined
 * firmware version structs whose validity requires each contained VersionDef to be valid.
 */
using UnityEngine;
using System.Collections.Generic;
namespace Com.Torvafen.PNSerialPort
{
    public struct VersionDef
    {
        public byte main;
        public byte sub;
        public byte ctrl;
        public byte test;

        /// <summary>
        /// main is the high nibble of byte 1, sub and ctrl are the high and low nibbles of byte 0,
        /// and test is the whole of byte 2. The low nibble of byte 1 is dropped, so bytes 23 10 05
        /// give 1.2.3.5.
        /// </summary>
        public static VersionDef GetVersion(List<byte> dat, int start)
        {
            VersionDef pVerDef;
            pVerDef.main = (byte)((dat[start + 1] & 0xF0) >> 4);
            pVerDef.sub = (byte)((dat[start + 0] & 0xF0) >> 4);
            pVerDef.ctrl = (byte)(dat[start + 0] & 0x0F);
            pVerDef.test = (byte)(dat[start + 2]);
            return pVerDef;
        }

        public static VersionDef InvalidVersion()
        {
            VersionDef pVerDef;
            pVerDef.main = 0;
            pVerDef.sub = 0;
            pVerDef.ctrl = 0;
            pVerDef.test = 0;
            return pVerDef;
        }

        public bool isValidVersion()
        {
            return !(main == 0 && (sub == 0 || ctrl == 0) && test == 0);
        }

        public string str()
        {
            return string.Format("{0}.{1}.{2}.{3}", main, sub, ctrl, test);
        }

        /// <summary>
        /// Compares all four fields, the same ones str prints in dotted form such as 1.2.3.5.
        /// </summary>
        public bool Equals(VersionDef other)
        {
            return ((main == other.main) && (sub == other.sub) &&
                (ctrl == other.ctrl) && (test == other.test));
        }
    }

	public struct HubVersion
	{
		public VersionDef appVer;
		public VersionDef bootVer;
        public bool isValid()
        {
            return bootVer.isValidVersion() && appVer.isValidVersion();
        }
	}

    /// <summary>
    /// Valid only when both the hub version and the sensor version pass their isValid checks.
    /// </summary>
    public struct LatestFirmwareVersion {
        public HubVersion hub;
        public SensorVersion sensor;
        public bool isValid() {
            return hub.isValid() && sensor.isValid();
        }
    }
}
