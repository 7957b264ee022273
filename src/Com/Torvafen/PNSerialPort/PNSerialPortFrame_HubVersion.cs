/*
 * Parses a hub version frame of type 4 with data type 1 into a one-element list holding the boot
 * and application versions, or returns null when the frame does not match.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Com.Torvafen.PNSerialPort {
    public class PNSerialPortFrame_HubVersion : PNSerialPortFrame_Base {
        
        public static readonly byte BYTE_FRAME_TYPE_HUBVERSION = (byte)4;

        public static readonly byte BYTE_DATA_TYPE_HUBVERSION = (byte)1;
        
        public static readonly int OFFSET_DATA_TYPE = 5;
        
        
        public static List<HubVersion> getHubVersion(List<byte> data, int start, int len) {
            List<HubVersion> versions = null;
            if (PNSerialPortFrame_Base.getValidFrameType(data, start) == BYTE_FRAME_TYPE_HUBVERSION &&
                data[start + OFFSET_DATA_TYPE] == BYTE_DATA_TYPE_HUBVERSION) {
                versions = new List<HubVersion>(1);

                int hubVersionIndex = start + 7;
                HubVersion hv;
                hv = new HubVersion();
                // Each VersionDef.GetVersion call reads three bytes, so the boot version occupies
                // start+7 to start+9 and the application version start+10 to start+12.
                hv.bootVer = VersionDef.GetVersion(data, hubVersionIndex);
                hv.appVer = VersionDef.GetVersion(data, hubVersionIndex + 3);
                versions.Add(hv);
            }
            return versions;
        }
	}
}
