namespace zalroVex.UI.Pad
{
    /// <summary>
    /// File names of the sensor-simulation extension folder.
    /// </summary>
    public static class SensorPlayBackExtension
    {
        public static class NetworkUploadData
        {
            // Written by PNLibManager.GetCalibrationData, read back in serial-port simulation.
            public static string networkDataZipFileNameForAll = "calibrationdata.txt";
        }
    }
}
