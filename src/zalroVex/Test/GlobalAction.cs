/*
 * Enums for debug recording status and for the playback data source. NoStart aliases None, so both
 * are 0.
 */
using UnityEngine;
using UnityEngine.UI;
using Com.Torvafen.PNLibrary;
using Com.Torvafen.PNLib;
using Com.Torvafen.PNSerialPort;

namespace zalroVex.Test
{
    public enum DebugStatus
    {
        None,
        Recording,
        EndRecording,
        NoStart = None,
    }
}

namespace zalroVex.Example_DebugDeviceData
{
    public enum PlayStatus
	{
		None,
		RealTimeData,
		OfflineData,
	}

}
