using Com.Torvafen.PNLib;

namespace Com.Torvafen.PNSerialPort
{
    /// <summary>
    /// Serial or device abstraction: the receive and status callbacks must be registered before the
    /// device is opened.
    /// </summary>
    public interface IComDevice
    {
        //获取可用设备
        //NOTE: must initialize and register result before open device;
        string[] GetAvailableDevices();

        //open device
        void OpenDevice();

        //open device
        PNSerialPort.SerialPortStatus OpenConnection(params object[] parameters);

        //write
        int DeviceWrite(byte[] data, int len);

        //read
        int DeviceRead(ref byte[] buffer, int bufferLen);

        //is device openning;
        PNSerialPort.SerialPortStatus IsDeviceOpenning();

        //close device
        bool CloseDevice();

        //destroy
        bool DestroyDevice();
		
        //regist received data call back function;
		bool RegisterReceivedDataCallback(PNSerialPortReceivedDataCallback handle);
		
		//regist serial port status changed callback;
		bool RegisterSerialPortStatusChangedCallback(PNSerialPortStatusChangedCallback handle);
    }
}
