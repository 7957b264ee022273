/*
 * Wraps opaque native handles for sensor modules and sensor hubs. Each property is read on demand
 * from the libcwr library by passing a numeric index and the stored handle, and nothing is cached,
 * so every read makes a fresh native call.
 */
using System;
using System.Runtime.InteropServices;

namespace Com.Torvafen.WR.Device
	{
	public class SensorModuleRef
	    {
	     private IntPtr _sensorModuleRef;

	     public SensorModuleRef( IntPtr moduleRef )
	         {
	          _sensorModuleRef = moduleRef;
	         }

	     public uint id
	         {
	          get
	              {
	               // unchecked keeps only the low 32 bits of the returned value, so a result of -1
	               // reads as 4294967295 instead of throwing.
	               return unchecked( (uint) WRDeviceController.libcwr.GetSensorModuleLong( 1, _sensorModuleRef ).ToInt64() );
	              }
	         }

	     public float signalQuality
	         {
	          get
	              {
	               IntPtrToFloat converter = new IntPtrToFloat();
	               converter._intPtrValue = WRDeviceController.libcwr.GetSensorModuleLong( 2, _sensorModuleRef );
	               return converter._floatValue;
	              }
	         }

	     private void Dispose()
	         {
	          if ( IntPtr.Zero != _sensorModuleRef )
	              {
	               WRDeviceController.libcwr.DestroySensorModule( _sensorModuleRef );
	               _sensorModuleRef = IntPtr.Zero;
	              }
	         }

	     /// <summary>
	     /// Both fields start at offset 0, so the float is the raw bit pattern of the first four
	     /// bytes of the pointer-sized value, not a numeric conversion of it.
	     /// </summary>
	     [StructLayout( LayoutKind.Explicit )]
	     private struct IntPtrToFloat
	         {
	          [FieldOffset( 0 )]
	          public IntPtr _intPtrValue;
	          [FieldOffset( 0 )]
	          public float _floatValue;
	         }
	    }

	public class SensorHubRef
	    {
	     private IntPtr _sensorHubRef;

	     public SensorHubRef( IntPtr sensorHubRef )
	         {
	          _sensorHubRef = sensorHubRef;
	         }

	     public uint address
	         {
	          get
	              {
	               return unchecked( (uint) WRDeviceController.libcwr.GetSensorHubLong( 1, _sensorHubRef ).ToInt64() );
	              }
	         }

	     public string serialNumber
	         {
	          get
	              {
	               // The hub value at index 2 is itself a string handle, which StringRefToString
	               // turns into text.
	               return WRDeviceController.libcwr.StringRefToString( WRDeviceController.libcwr.GetSensorHubLong( 2, _sensorHubRef ) );
	              }
	         }

	     public uint frequencyBand
	         {
	          get
	              {
	               return (uint) WRDeviceController.libcwr.GetSensorHubLong( 3, _sensorHubRef ).ToInt32();
	              }
	         }
	    }

	public class Constant
	    {
	     public const int FRAME_RATE = 90;
	    }
	}
