/*
 * Unity-facing control layer over the native libcwr library: DeviceController forwards open,
 * capture start and stop, and close requests to one shared libcwr instance, which owns a
 * device-control handle and a sensor-module value-service handle. Results come back
 * asynchronously: the library calls registered function pointers, and these trampolines find the
 * matching managed callback on the static _self under a lock and invoke it. InitIfNot must run
 * before any other public method, since each one dereferences _self directly. OnApplicationQuit
 * releases the native handles.
 */
using UnityEngine;
using System;
using System.Runtime.InteropServices;
using Com.Torvafen.WR.Device;

/// <summary>
/// 中文：基于libcwr与PN系列设备通信的统一控制层。
/// 含连接、扫描、采集服务、回调等。
/// </summary>
	/// <summary>
	/// English: Unified control layer that communicates with PN devices based on libcwr.include connect,scan,service callbacks,etc. 
	/// </summary>
	public class DeviceController : MonoBehaviour
	  {
		/// <summary>
		/// This flag belongs to each component, while _self is static, so all DeviceController
		/// instances and the static native trampolines share one libcwr.
		/// </summary>
		private bool hasInited = false;
		protected static libcwr _self;

	public delegate void AsyncIntResultCallback( int result );
	public delegate void AsyncModulesResultCallback( SensorModuleRef[] module );
	public delegate void AsyncSensorHubEventHandler( SensorHubRef sensorHubRef );
	public delegate void AsyncSensorModuleAgqPackHandler( SensorModuleAgqPack agqPack );

	public enum EOperation
	    {
	     kHibernateSensorModule = 0,
	     kShutdownSensorModule = 1,
	    }

	/// <summary>
	/// Managed handlers can only be reached after init has registered the function pointers, so
	/// this must precede open and startRecv.
	/// </summary>
	public void InitIfNot()
		   {
		   if( !hasInited )
			  { 
			  _self = new libcwr();
			  _self.init();
			  hasInited = true;
          }
       }

void Update()
         {
	     }

	   void OnApplicationQuit()
	       {
	        // unint frees the native handles, and _self is then cleared so they are not used again
	        // through this class.
	        if( _self != null )
		        _self.unint();
	        _self = null;
	       }
	 /// <summary>
	 /// English: open service
	 /// </summary>
	 /// <param name="ipv4">local ipv4 address.</param>
	 /// <param name="callback">connect callback function, means startup Callback.</param>
	 public void open( uint ipv4, AsyncIntResultCallback callback )
		{
	    // Returns at once; the outcome reaches callback later through the handler libcwr
	    // registered at index 4.
	    _self.startup( ipv4, callback );
           }

	    /// <summary>
	    /// English: start recording
	    /// </summary>
	    /// <param name="packHandler">HandleGettingData Function.</param>
public void startRecv( AsyncSensorModuleAgqPackHandler packHandler, AsyncModulesResultCallback callback_ )
		    {
	        // The module list arrives through callback_ and each data pack through packHandler,
	        // both via handlers registered on the value service.
	        _self.startCapture ( packHandler, callback_ );
            }

	public void setSensorHubConnectCallback ( AsyncSensorHubEventHandler callback )
		    {
		    // Locks on _self, the same object the native trampolines lock before invoking
		    // handlers, so a swap never interleaves with a call in progress.
		    lock ( _self )
			    { 
		        _self._sensorHubConnectCallback = callback;
			    }
            }

	public void setSensorHubLostCallback ( AsyncSensorHubEventHandler callback )
		    {
		    lock ( _self )
			    { 
		        _self._sensorHubLostCallback = callback;
			    }
            }

	/// <summary>
	/// The stop result comes back through callback via the handler registered at index 5 on the
	/// value service.
	/// </summary>
	public void stopRecv( EOperation operation_, AsyncIntResultCallback callback )
		{
	    _self.stopCapture( operation_, callback );
	    }

	/// <summary>
	/// 关闭服务。
	/// </summary>
	public void close( AsyncIntResultCallback callback )
              {
	        // The shutdown result is delivered to callback through the handler registered at index
	        // 6.
	        _self.shutdown( callback );
	        }

	/// <summary>
	/// Async callback
	/// </summary>
	/// <param name="moduleListRef">sensor module list.</param>
	private void openSensorModuleCaptureServiceCallback( IntPtr moduleListRef )
       {
	        }
            

            /// <summary>
            /// Owns both native handles and every delegate registered with them; the DllImport
            /// entry points are bound to the library named by DLL_NAME when first called.
            /// </summary>
            protected class libcwr
	          {
              private const string DLL_NAME = "libcwr";

	        #region dll import
              [DllImport( DLL_NAME )]
	              private static extern System.IntPtr CreateDeviceControl();
              [DllImport( DLL_NAME )]
	              private static extern System.Int32 SetDeviceControlLong( UInt32 index_, IntPtr param_, IntPtr deviceControlRef );
              [DllImport( DLL_NAME )]
	              private static extern System.Int32 StartupDeviceControl( IntPtr deviceControlRef );
              [DllImport( DLL_NAME )]
	              private static extern System.Int32 ShutdownDeviceControl( IntPtr deviceControlRef );
              [DllImport( DLL_NAME )]
	              private static extern System.Int32 DestroyDeviceControl( IntPtr deviceControlRef );

              [DllImport( DLL_NAME )]
	              private static extern System.IntPtr CreateSensorModuleValueService( IntPtr deviceControlRef );
              [DllImport( DLL_NAME )]
	              private static extern System.Int32 SetSensorModuleValueServiceLong( UInt32 index_, IntPtr param_, IntPtr sensorModuleValueServiceRef );
              [DllImport( DLL_NAME )]
	              private static extern System.Int32 OpenSensorModuleValueService( IntPtr sensorModuleValueServiceRef );
              [DllImport( DLL_NAME )]
	              private static extern System.Int32 CloseSensorModuleValueService( UInt32 closeOperation, IntPtr sensorModuleValueServiceRef );
              [DllImport( DLL_NAME )]
	              private static extern System.Int32 DestroySensorModuleValueService( IntPtr sensorModuleValueServiceRef );

              [DllImport( DLL_NAME )]
	             public static extern System.IntPtr GetSensorModuleLong( UInt32 index_, IntPtr sensorModuleRef );
              [DllImport( DLL_NAME )]
	             public static extern System.Int32 DestroySensorModule( IntPtr sensorModuleRef );  
              [DllImport( DLL_NAME )]
	             public static extern System.UInt32 GetSensorModuleListSize( IntPtr sensorModuleRef );
              [DllImport( DLL_NAME )]
	             public static extern System.IntPtr GetSensorModule( UInt32 index_, IntPtr sensorModuleRef );
              [DllImport( DLL_NAME )]
	             public static extern System.Int32 DestroySensorModuleList( IntPtr sensorModuleListRef );

              [DllImport( DLL_NAME )]
	             public static extern System.IntPtr GetSensorHubLong( UInt32 index_, IntPtr sensorHub );
              [DllImport( DLL_NAME )]
	             public static extern System.Int32 DestroySensorHub( IntPtr sensorHub );

              [DllImport( DLL_NAME )]
	             public static extern System.IntPtr GetStringData( IntPtr  stringRef );
              [DllImport( DLL_NAME )]
	             public static extern System.UInt32 GetStringLength( IntPtr stringRef );
	    #endregion

	    #region Callback
	      /// <summary>
	      /// Signatures the native library calls back with; userData is received but no handler
	      /// here reads it.
	      /// </summary>
	      private delegate void InternalAsyncCallbackProc( int res, IntPtr userData );
	      private delegate void InternalAsyncSensorHubEventHandler( IntPtr sensorHub, IntPtr userData );
	      private delegate void InternalOpenSensorModuleCaptureServiceCallbackProc( IntPtr modulev, IntPtr userData );
	      private delegate void InternalSensorModuleAGQPackCallbackProc( IntPtr pack, IntPtr userData );

	    public delegate void StartupDeviceControlCallback ( int res );
	    public delegate void ShutdownDeviceControlCallback ( int res );
	    public delegate void OpenSensorModuleCaptureServiceCallback ( IntPtr pack );
	    #endregion

	    /// <summary>
	    /// Caller-supplied handlers; the trampolines read them under lock(_self) and skip the call
	    /// when one is null.
	    /// </summary>
	    private AsyncSensorModuleAgqPackHandler _asyncSensorModuleAgqPackHandler;
	    private OpenSensorModuleCaptureServiceCallback _openSensorModuleCaptureServiceCallback;
	    private AsyncModulesResultCallback _AsyncModulesResultCallback;
	    private AsyncIntResultCallback _startupCallback;
	    private AsyncIntResultCallback _shutdownCallback;
	    private AsyncIntResultCallback _stopCaptureCallback;

	    public AsyncSensorHubEventHandler _sensorHubConnectCallback;
	    public AsyncSensorHubEventHandler _sensorHubLostCallback;

	    /// <summary>
	    /// Each of these fields is the only managed reference to a registered delegate, including
	    /// the startup, shutdown and stop handlers, so it must outlive the registration.
	    /// </summary>
	    private InternalAsyncSensorHubEventHandler _sensorHubConnectProc;
	    private InternalAsyncSensorHubEventHandler _sensorHubLostProc;
	    private InternalOpenSensorModuleCaptureServiceCallbackProc _openSensorModuleCaptureServiceProc;
	    private InternalSensorModuleAGQPackCallbackProc _sensorModuleAGQPackProc;
	    private InternalAsyncCallbackProc _stopCaptureProc;
	    private InternalAsyncCallbackProc _startupProc;
	    private InternalAsyncCallbackProc _shutdownProc;

            /// <summary>
            /// new IntPtr() equals IntPtr.Zero, which init reads as a handle not yet created.
            /// </summary>
            private IntPtr _deviceControlRef = new IntPtr();
            private IntPtr _sensorModuleValueServiceRef = new IntPtr();

            /// <summary>
            /// Each handle is created and wired only while it is still zero, so repeated calls do
            /// nothing. The device control must exist first because the value service is created
            /// from it. Device-control slots get startup at 4, shutdown at 6, hub connect at 8 and
            /// hub lost at 10; value-service slots get module list at 1, packs at 3 and capture
            /// stop at 5.
            /// </summary>
            public void init()
	             {
	              if ( IntPtr.Zero == _deviceControlRef )
	                 {
	                  _deviceControlRef = CreateDeviceControl();

	                //启动init
	                  setDeviceControlCallback( 4, _startupProc = startupDeviceControlCallback );

	       	         //关闭callback
	                  setDeviceControlCallback( 6, _shutdownProc = shutdownDeviceControlCallback );

	                  //设备连接index 8
	                  InternalAsyncSensorHubEventHandler sensorHubConnectCallback = _sensorHubConnectProc = new InternalAsyncSensorHubEventHandler(InternalSensorHubConnectCallback);
	                  // Only a function pointer crosses to native code, so the delegate is kept
	                  // in a field while the library still holds the pointer.
	                  setDeviceControlCallback( 8, (Delegate) sensorHubConnectCallback );

	                  //设备掉线 index 10
	                  InternalAsyncSensorHubEventHandler sensorHubLostCallback = _sensorHubLostProc = new InternalAsyncSensorHubEventHandler(InternalSensorHubLostCallback);
	                  setDeviceControlCallback( 10, (Delegate)sensorHubLostCallback );
	                  }

	              if( IntPtr.Zero == _sensorModuleValueServiceRef )
	                  {
	                   _sensorModuleValueServiceRef = CreateSensorModuleValueService( _deviceControlRef );

	                  //打开init
	                  InternalOpenSensorModuleCaptureServiceCallbackProc openSensorModuleCaptureServiceCallback = _openSensorModuleCaptureServiceProc = (InternalOpenSensorModuleCaptureServiceCallbackProc) InternalOpenSensorModuleCaptureServiceCallback;
	                  setSensorModuleValueServiceCallback ( 1, openSensorModuleCaptureServiceCallback );
	                  
	                  //获取数据AGQ
	                  InternalSensorModuleAGQPackCallbackProc sensorModuleAGQPackCallback = _sensorModuleAGQPackProc = new InternalSensorModuleAGQPackCallbackProc(SensorModuleAGQPackCallback);
	                  setSensorModuleValueServiceCallback( 3, (Delegate) sensorModuleAGQPackCallback );

	                  //停止获取 5
	                  InternalAsyncCallbackProc stopCaptureCallback = _stopCaptureProc = (InternalAsyncCallbackProc) internalStopCaptureCallback;
	                  setSensorModuleValueServiceCallback( 5, stopCaptureCallback );
	                  }
	            }//init end

	            /// <summary>
	            /// Destroys the value service before shutting down and destroying the device
	            /// control it was created from.
	            /// </summary>
	            public void unint()
	            {
	            if ( IntPtr.Zero != _sensorModuleValueServiceRef )
		            {
	                DestroySensorModuleValueService( _sensorModuleValueServiceRef );
	                }
	            if ( IntPtr.Zero != _deviceControlRef )
		            {
	                 ShutdownDeviceControl( _deviceControlRef );
	                 DestroyDeviceControl( _deviceControlRef );
	                 }
	            }//unint end

	            public void startup ( UInt32 ipv4, AsyncIntResultCallback callback )
	            {
	              lock ( this )
	   	          {
	                  // Stored before the native start call so that a result arriving right away
	                  // already finds its handler.
	                  _startupCallback = callback;
	                  }
	              // The IPv4 value is passed as a pointer-sized integer in slot 1 before
	              // StartupDeviceControl runs.
	              SetDeviceControlLong( 1, new IntPtr( ipv4 ), _deviceControlRef );
		      StartupDeviceControl ( _deviceControlRef );
                 }

            public void startCapture( AsyncSensorModuleAgqPackHandler handler_, AsyncModulesResultCallback callback_ )
                 {
	               OpenSensorModuleValueService( _sensorModuleValueServiceRef );//设备连接

	               lock ( this )
	               {
	                _AsyncModulesResultCallback = callback_;
	                _asyncSensorModuleAgqPackHandler = handler_;
	                }
                 }

           public void stopCapture( EOperation operation, AsyncIntResultCallback callback )
              {
	        // Any operation outside the two listed values keeps 0, the same code as
	        // kHibernateSensorModule.
	        uint closeOperation = 0;
	        switch( operation )
	              {
	             case EOperation.kHibernateSensorModule:
		            closeOperation = 0;break;
	             case EOperation.kShutdownSensorModule:
		            closeOperation = 1;break;
	             default:break;
	             }

	         _stopCaptureCallback = callback;

	         CloseSensorModuleValueService( closeOperation, _sensorModuleValueServiceRef );
	        }

            public void shutdown( AsyncIntResultCallback callback )
	              {
	               _shutdownCallback = callback;
	               ShutdownDeviceControl( _deviceControlRef );
	              }

            private static void setHostAddressCallback( int res, IntPtr userData )
	              {
	               Debug.Log( "SetHostAddress return " + res );
	              }

            /// <summary>
            /// Static, so it reaches the handler only through _self; _self must therefore still be
            /// set whenever the library calls back.
            /// </summary>
            private static void startupDeviceControlCallback( int res, IntPtr userData )
	              {
	               lock ( _self )
	                   {
	                    if ( _self._startupCallback != null )
	                        _self._startupCallback( res );
	                   }
	              }

            private static void shutdownDeviceControlCallback( int res, IntPtr userData )
	              {
	               lock ( _self )
	                   {
	                    if ( _self._shutdownCallback != null )
	                        _self._shutdownCallback( res );
	                   }
	              }

            private static void internalStopCaptureCallback( int res, IntPtr userData )
	              {
	               lock ( _self )
	                   {
	                    if ( _self._stopCaptureCallback != null )
	                        _self._stopCaptureCallback( res );
	                   }
	              }

            /// <summary>
            /// GetFunctionPointerForDelegate gives an unmanaged pointer that is valid only while
            /// the delegate is alive, which is why init keeps every registered delegate in a field.
            /// </summary>
            private int setDeviceControlCallback( uint index, Delegate delegate_ )
	              {
	               IntPtr functionPtr = Marshal.GetFunctionPointerForDelegate( delegate_ );
	               return SetDeviceControlLong( index, functionPtr, _deviceControlRef );
	              }

            private int setDeviceControlCallback( uint index, InternalAsyncCallbackProc callback )
	              {
	               IntPtr functionPtr = Marshal.GetFunctionPointerForDelegate( (Delegate) callback );
	               return SetDeviceControlLong( index, functionPtr, _deviceControlRef );
	              }

            private int setSensorModuleValueServiceCallback( uint index, Delegate delegate_ )
	              {
	               IntPtr functionPtr = Marshal.GetFunctionPointerForDelegate( delegate_ );
	               return SetSensorModuleValueServiceLong( index, functionPtr, _sensorModuleValueServiceRef );
	              }

            private static void InternalOpenSensorModuleCaptureServiceCallback( IntPtr modulev, IntPtr userData )
	              {
	               if ( IntPtr.Zero != modulev )
	                   {
	                    // Example: a list of size 3 yields modules[0] to modules[2], each wrapping
	                    // the handle GetSensorModule returns for that index.
	                    uint moduleCount = GetSensorModuleListSize( modulev );
	                    SensorModuleRef[] modules = new SensorModuleRef[moduleCount];
	                    for ( uint i = 0; i < moduleCount; i++ )
	                        {
	                         modules[i] = new SensorModuleRef( GetSensorModule( i, modulev ) );
	                        }
	                    lock ( _self )
	                        {
	                         if ( _self._AsyncModulesResultCallback != null )
	                             _self._AsyncModulesResultCallback( modules );
	                        }
	                   }
	               else
	                   {
	                    // A zero list pointer reaches the caller as a null array, not an empty
	                    // one.
	                    lock ( _self )
	                        {
	                         if ( _self._AsyncModulesResultCallback != null )
	                             _self._AsyncModulesResultCallback( null );
	                        }
	                   }
	              }

            private void SensorModuleAGQPackCallback( IntPtr pack, IntPtr userData )
	              {
	               // PtrToStructure builds the managed value from the native memory at pack, so
	               // the handler never reads through the pointer itself.
	               SensorModuleAgqPack agqPack = (SensorModuleAgqPack) Marshal.PtrToStructure( pack, typeof( SensorModuleAgqPack ) );
	               lock ( _self )
	                   {
	                    if ( _self._asyncSensorModuleAgqPackHandler != null )
	                        _self._asyncSensorModuleAgqPackHandler( agqPack );
	                   }
	              }

            /// <summary>
            /// Each event wraps the raw handle in a new SensorHubRef, so two events for the same
            /// hub give distinct wrapper objects.
            /// </summary>
            private void InternalSensorHubConnectCallback( IntPtr sensorHubRef, IntPtr userData )
	              {
	               lock ( _self )
	                   {
	                    if ( _self._sensorHubConnectCallback != null )
	                        _self._sensorHubConnectCallback( new SensorHubRef( sensorHubRef ) );
	                   }
	              }

            private void InternalSensorHubLostCallback( IntPtr sensorHubRef, IntPtr userData )
	              {
	               lock ( _self )
	                   {
	                    if ( _self._sensorHubLostCallback != null )
	                        _self._sensorHubLostCallback( new SensorHubRef( sensorHubRef ) );
	                   }
	              }

	    /// <summary>
	    /// PtrToStringAnsi reads the character data up to the first null byte; a zero pointer
	    /// yields null.
	    /// </summary>
	    public static string StringRefToString( IntPtr stringRef )
	    {
	        IntPtr p_ = GetStringData( stringRef );
	        return Marshal.PtrToStringAnsi( p_ );
	    }

	    }//class end
      }
