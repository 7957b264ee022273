/*
 * Drives a sensor device through the native libcwr library and tracks its connection state. The
 * nested libcwr class creates the device-control, sensor-value-service and AHRS handles, and hands
 * the native side function pointers for managed callbacks. It relays each native event to a stored
 * delegate under a lock on the shared instance. WRDeviceController keeps that instance in a static
 * field shared by all controllers. Its open, startRecv, stopRecv and close are each checked by
 * validStatusTrans, set an in-between currentStatus at once, and reach their end status through a
 * wrapper that runs before the caller's callback. SensorModuleData copies one native sensor pack
 * into vector and quaternion fields and converts them on read.
 */
using System;
using System.Security;
using System.Runtime.InteropServices;
using UnityEngine;
using PnMobile;

namespace Com.Torvafen.WR.Device
{
    /// <summary>
    /// Raw values are kept as received; the nclib properties scale or rotate them on every read
    /// rather than caching a converted copy.
    /// </summary>
    public class SensorModuleData
    {
        public uint id;
        public uint timeStamp;
        public Vector3 accelerometer;
        public Vector3 gyroscope;
        public Quaternion rotation;

        public SensorModuleData() { }

        public SensorModuleData(SensorModuleAgqPack modulePack)
        {
            UpgradeByModulePack(modulePack);
        }

        public Quaternion nclibRotation
        {
            get
            {
                return SensorRhandToNclibQuaternion(rotation);
            }
        }

        public static Quaternion SensorRhandToUnityLHand(Quaternion q)
        {
            return NCLibRhandToUnityLHand(SensorRhandToNclibQuaternion(q));
        }

        /// <summary>
        /// Negating x and w equals negating y and z, as q and -q give the same rotation; for
        /// example (0.1, 0.2, 0.3, 0.9) becomes (-0.1, 0.2, 0.3, -0.9).
        /// </summary>
        public static Quaternion NCLibRhandToUnityLHand(Quaternion q)
        {
            return new Quaternion(-q.x, q.y, q.z, -q.w);
        }

        /// <summary>
        /// The flipped input is premultiplied by a fixed unit quaternion, so under Unity's
        /// convention the flipped rotation applies first. Swapping the operands would change the
        /// result, because quaternion products do not commute. The last step repeats the x and w
        /// negation of NCLibRhandToUnityLHand.
        /// </summary>
        public static Quaternion SensorRhandToNclibQuaternion(Quaternion q)
        {
            Quaternion other = PnMobile.Math.FlipLRHandedRotation(q);
            Quaternion convert = new Quaternion(-0.70710677f, 0, 0, -0.70710677f);
            Quaternion result = convert * other;

            return new Quaternion(-result.x, result.y, result.z, -result.w);
        }

        /// <summary>
        /// Identical to SensorRhandToNclibQuaternion except that the input skips
        /// FlipLRHandedRotation.
        /// </summary>
        public static Quaternion UnityLhandToNclibQuaternion(Quaternion lhandQ)
        {
            Quaternion convert = new Quaternion(-0.70710677f, 0, 0, -0.70710677f);
            Quaternion result = convert * lhandQ;

            return new Quaternion(-result.x, result.y, result.z, -result.w);
        }

        /// <summary>
        /// The constant is the negative of the one in the nclib conversions and so the same
        /// rotation; the product is returned without the x and w negation.
        /// </summary>
        public static Quaternion UnityToSensorLhandQuaternion(Quaternion q)
        {
            Quaternion convert = new Quaternion(0.70710677f, 0, 0, 0.70710677f);
            Quaternion result = convert * q;

            return new Quaternion(result.x, result.y, result.z, result.w);
        }

        /// <summary>
        /// Each axis is multiplied by 0.001, so a reading of 1000 becomes 1.
        /// </summary>
        public Vector3 nclibAcc
        {
            get
            {
                return new Vector3(accelerometer.x * 0.001f, accelerometer.y * 0.001f, accelerometer.z * 0.001f);
            }
        }

        /// <summary>
        /// Each axis is multiplied by 0.01745329, so 100 becomes about 1.745.
        /// </summary>
        public Vector3 nclibGyro
        {
            get
            {
                return new Vector3(gyroscope.x * 0.01745329f, gyroscope.y * 0.01745329f, gyroscope.z * 0.01745329f);
            }
        }

        /// <summary>
        /// Overwrites all five fields from the pack; the axis values go in unscaled and the
        /// quaternion components are cast to float.
        /// </summary>
        public void UpgradeByModulePack(SensorModuleAgqPack modulePack)
        {
            id = modulePack._data._id;
            timeStamp = modulePack._timeStamp;
            accelerometer = new Vector3(
                modulePack._data._accelerometer._x,
                modulePack._data._accelerometer._y,
                modulePack._data._accelerometer._z);
            gyroscope = new Vector3(
                modulePack._data._gyroscope._x,
                modulePack._data._gyroscope._y,
                modulePack._data._gyroscope._z);
            rotation = new Quaternion(
                (float)modulePack._data._quaternion._x,
                (float)modulePack._data._quaternion._y,
                (float)modulePack._data._quaternion._z,
                (float)modulePack._data._quaternion._w);
        }
    };


    /// <summary>
    /// Every instance works through the one static _self, so disposing any controller tears down
    /// the native handles for all of them.
    /// </summary>
    public class WRDeviceController : IDisposable
    {
        /// <summary>
        /// Owns the native handles and the delegates that answer native callbacks. The static
        /// callbacks find their target through the outer _self, not through userData, so they reach
        /// only the instance currently stored there.
        /// </summary>
        public class libcwr
        {
            /// <summary>
            /// Set by startCapture and called once for every pack that SensorModuleAGQPackCallback
            /// receives.
            /// </summary>
            private AsyncSensorModuleAgqPackHandler _asyncSensorModuleAgqPackHandler;
            [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
            public delegate void OpenSensorModuleCaptureServiceCallback(IntPtr pack);
            private OpenSensorModuleCaptureServiceCallback _openSensorModuleCaptureServiceCallback;

            /// <summary>
            /// Set by startCapture; InternalOpenSensorModuleCaptureServiceCallback passes it the
            /// module list, or null when the native side supplies none.
            /// </summary>
            private AsyncModulesResultCallback _AsyncModulesResultCallback;
            [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
            public delegate void StartupDeviceControlCallback(int res);
            private AsyncIntResultCallback _startupCallback;

            [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
            public delegate void ShutdownDeviceControlCallback(int res);
            private AsyncIntResultCallback _shutdownCallback;

            private AsyncIntResultCallback _stopCaptureCallback;

            /// <summary>
            /// Public so the controller's set methods can assign them under lock(_self); each
            /// assignment replaces the earlier handler rather than adding to it.
            /// </summary>
            public AsyncSensorHubEventHandler _sensorHubConnectCallback;
            public AsyncSensorHubEventHandler _sensorHubLostCallback;

            //DeviceControl接口回调定义
            private delegate void InternalAsyncCallbackProc(int res, IntPtr userData);
            private delegate void InternalAsyncSensorHubEventHandler(IntPtr sensorHub, IntPtr userData);
            //=======

            //SensorModuleValueService接口回调函数定义
            private delegate void InternalOpenSensorModuleCaptureServiceCallbackProc(IntPtr modulev, IntPtr userData);
            private delegate void InternalSensorModuleAGQPackCallbackProc(IntPtr pack, IntPtr userData);
            //==============

            //libcwr相关数据定义
            [StructLayout(LayoutKind.Sequential, Pack = 8)]
            private struct OpenParam
            {
                public uint _size;
                public uint _flag;
                public uint _freq;
            }
            //=====

            //libcwr相应接口定义
            [DllImport("libcwr"), SuppressUnmanagedCodeSecurity]
            private static extern IntPtr CreateDeviceControl();

            /// <summary>
            /// Index-keyed setter: init stores callback pointers at indices 4, 6, 8 and 10, and
            /// startup stores the address at index 1.
            /// </summary>
            [DllImport("libcwr"), SuppressUnmanagedCodeSecurity]
            private static extern int SetDeviceControlLong(uint index_, IntPtr param_, IntPtr deviceControlRef);

            [DllImport("libcwr"), SuppressUnmanagedCodeSecurity]
            private static extern int StartupDeviceControl(IntPtr deviceControlRef);

            [DllImport("libcwr"), SuppressUnmanagedCodeSecurity]
            private static extern int ShutdownDeviceControl(IntPtr deviceControlRef);

            [DllImport("libcwr"), SuppressUnmanagedCodeSecurity]
            private static extern int DestroyDeviceControl(IntPtr deviceControlRef);

            [DllImport("libcwr"), SuppressUnmanagedCodeSecurity]
            private static extern IntPtr CreateSensorModuleValueService(IntPtr deviceControlRef);

            /// <summary>
            /// init stores callback pointers at indices 1, 3 and 5 through this setter.
            /// </summary>
            [DllImport("libcwr"), SuppressUnmanagedCodeSecurity]
            private static extern int SetSensorModuleValueServiceLong(uint index_, IntPtr param_, IntPtr sensorModuleValueServiceRef);

            [DllImport("libcwr"), SuppressUnmanagedCodeSecurity]
            private static extern int OpenSensorModuleValueServiceWithParam(IntPtr sensorModuleValueServiceRef, ref OpenParam param_);

            [DllImport("libcwr"), SuppressUnmanagedCodeSecurity]
            private static extern int OpenSensorModuleValueService(IntPtr sensorModuleValueServiceRef);

            /// <summary>
            /// closeOperation is the 0 or 1 that stopCapture derives from EOperation.
            /// </summary>
            [DllImport("libcwr"), SuppressUnmanagedCodeSecurity]
            private static extern int CloseSensorModuleValueService(uint closeOperation, IntPtr sensorModuleValueServiceRef);

            [DllImport("libcwr"), SuppressUnmanagedCodeSecurity]
            private static extern int DestroySensorModuleValueService(IntPtr sensorModuleValueServiceRef);

            [DllImport("libcwr"), SuppressUnmanagedCodeSecurity]
            public static extern IntPtr GetSensorModuleLong(uint index_, IntPtr sensorModuleRef);

            [DllImport("libcwr"), SuppressUnmanagedCodeSecurity]
            public static extern int DestroySensorModule(IntPtr sensorModuleRef);

            [DllImport("libcwr"), SuppressUnmanagedCodeSecurity]
            public static extern uint GetSensorModuleListSize(IntPtr sensorModuleRef);

            [DllImport("libcwr"), SuppressUnmanagedCodeSecurity]
            public static extern IntPtr GetSensorModule(uint index_, IntPtr sensorModuleRef);

            [DllImport("libcwr"), SuppressUnmanagedCodeSecurity]
            public static extern int DestroySensorModuleList(IntPtr sensorModuleListRef);

            [DllImport("libcwr"), SuppressUnmanagedCodeSecurity]
            public static extern IntPtr GetSensorHubLong(uint index_, IntPtr sensorHub);

            [DllImport("libcwr"), SuppressUnmanagedCodeSecurity]
            public static extern int DestroySensorHub(IntPtr sensorHub);

            [DllImport("libcwr"), SuppressUnmanagedCodeSecurity]
            public static extern IntPtr GetStringData(IntPtr stringRef);

            [DllImport("libcwr"), SuppressUnmanagedCodeSecurity]
            public static extern uint GetStringLength(IntPtr stringRef);

            [DllImport("libcwr"), SuppressUnmanagedCodeSecurity]
            private static extern int AhrsAlgorithmControlResetMagnetometerFactor(IntPtr userData, InternalOpenSensorModuleCaptureServiceCallbackProc callback, IntPtr ahrsAlgorithmControlRef);

            [DllImport("libcwr"), SuppressUnmanagedCodeSecurity]
            private static extern int DestroyAhrsAlgorithmControl(IntPtr ahrsAlgorithmControlRef);

            [DllImport("libcwr"), SuppressUnmanagedCodeSecurity]
            private static extern IntPtr CreateAhrsAlgorithmControl(IntPtr sensorModuleValueServiceRef);
            //=============

            //构造函数及释构函数
            //=============
            public libcwr()
            {
            }

            /// <summary>
            /// Creates the three handles in dependency order: device control, then the value
            /// service built from it, then the AHRS control built from the service. Callbacks are
            /// registered on each handle right after it is created. A block runs only while its
            /// handle is zero, so a repeated call neither recreates handles nor registers callbacks
            /// twice.
            /// </summary>
            public void init()
            {
                if (System.IntPtr.Zero == _deviceControlRef)
                {
                    _deviceControlRef = CreateDeviceControl();
                    // The startup result reaches the caller only through the delegate at slot 4,
                    // and the shutdown result only through slot 6, so both must be set before
                    // either call.
                    setDeviceControlCallback(4, (InternalAsyncCallbackProc)startupDeviceControlCallback);
                    setDeviceControlCallback(6, (InternalAsyncCallbackProc)shutdownDeviceControlCallback);


                    // Bound to this instance, yet the handler reads its delegate from _self.
                    InternalAsyncSensorHubEventHandler internalAsyncSensorHubEventHandler = new InternalAsyncSensorHubEventHandler(InternalSensorHubConnectCallback);
                    setDeviceControlCallback(8, internalAsyncSensorHubEventHandler);

                    InternalAsyncSensorHubEventHandler asyncSensorHubEventHandler = new InternalAsyncSensorHubEventHandler(InternalSensorHubLostCallback);
                    setDeviceControlCallback(10, asyncSensorHubEventHandler);
                }

                if (System.IntPtr.Zero == _sensorModuleValueServiceRef)
                {
                    _sensorModuleValueServiceRef = CreateSensorModuleValueService(_deviceControlRef);

                    InternalOpenSensorModuleCaptureServiceCallbackProc openServiceCallback = (InternalOpenSensorModuleCaptureServiceCallbackProc)InternalOpenSensorModuleCaptureServiceCallback;
                    setSensorModuleValueServiceCallback(1, openServiceCallback);

                    // Every pack arrives through this slot; the handler copies it into a managed
                    // struct before use.
                    InternalSensorModuleAGQPackCallbackProc packcallback = new InternalSensorModuleAGQPackCallbackProc(SensorModuleAGQPackCallback);
                    setSensorModuleValueServiceCallback(3, packcallback);

                    InternalAsyncCallbackProc stopService = (InternalAsyncCallbackProc)internalStopCaptureCallback;
                    setSensorModuleValueServiceCallback(5, stopService);
                }

                if (System.IntPtr.Zero == this._ahrsAlgorithmControlRef)
                {
                    _ahrsAlgorithmControlRef = CreateAhrsAlgorithmControl(this._sensorModuleValueServiceRef);
                }
            }

            /// <summary>
            /// Releases the handles in reverse order of creation, and shuts the device control down
            /// before destroying it.
            /// </summary>
            public void unint()
            {
                if (System.IntPtr.Zero != _ahrsAlgorithmControlRef)
                    DestroyAhrsAlgorithmControl(_ahrsAlgorithmControlRef);

                if (System.IntPtr.Zero != _sensorModuleValueServiceRef)
                    DestroySensorModuleValueService(_sensorModuleValueServiceRef);

                if (System.IntPtr.Zero != _deviceControlRef)
                {
                    ShutdownDeviceControl(_deviceControlRef);
                    DestroyDeviceControl(_deviceControlRef);
                }

                
            }

            /// <summary>
            /// The callback is stored before StartupDeviceControl so that a reply arriving on a
            /// native thread finds it. The lock is the same object that
            /// startupDeviceControlCallback locks when this is _self.
            /// </summary>
            public void startup(UInt32 ipv4, AsyncIntResultCallback callback)
            {
                lock (this)
                {
                    _startupCallback = callback;
                }

                // The address value itself goes into the pointer-sized slot; it is not a pointer
                // to memory.
                SetDeviceControlLong(1, new IntPtr((long)ipv4), _deviceControlRef);
                StartupDeviceControl(_deviceControlRef);
            }

            /// <summary>
            /// Opens the service with the native defaults; the other overload passes an OpenParam
            /// with flag 1 and a frequency.
            /// </summary>
            public void startCapture(AsyncSensorModuleAgqPackHandler handler_,
                AsyncModulesResultCallback callback_)
            {
                OpenSensorModuleValueService(_sensorModuleValueServiceRef);

                lock (this)
                {
                    _AsyncModulesResultCallback = callback_;
                    _asyncSensorModuleAgqPackHandler = handler_;
                }
            }

            OpenParam CreateOpenParam(UInt32 flag_, UInt32 freq_)
            {
                // Example: freq_ 90 with flag_ 1 gives _size 16, _flag 1, _freq 90.
                return new OpenParam { _size = 0x10, _freq = freq_, _flag = flag_ };
            }

            public void startCapture(AsyncSensorModuleAgqPackHandler packHandler, UInt32 freq_, AsyncModulesResultCallback callback_)
            {
                OpenParam param = CreateOpenParam(1, freq_);
                OpenSensorModuleValueServiceWithParam(_sensorModuleValueServiceRef, ref param);

                lock (this)
                {
                    _AsyncModulesResultCallback = callback_;
                    _asyncSensorModuleAgqPackHandler = packHandler;
                }
            }

            public void stopCapture(EOperation operation, AsyncIntResultCallback callback)
            {
                // Hibernate maps to 0 and shutdown to 1; any other value keeps the starting 0.
                UInt32 closeOperation = 0;

                switch (operation)
                {
                    case EOperation.kHibernateSensorModule:
                        closeOperation = 0; break;
                    case EOperation.kShutdownSensorModule:
                        closeOperation = 1; break;
                    default: break;
                }


                _stopCaptureCallback = callback;

                CloseSensorModuleValueService(closeOperation, _sensorModuleValueServiceRef);
            }

            /// <summary>
            /// The result comes back through the slot-6 callback registered in init.
            /// </summary>
            public void shutdown(AsyncIntResultCallback callback)
            {
                _shutdownCallback = callback;
                ShutdownDeviceControl(_deviceControlRef);
            }



            static void setHostAddressCallback(int res, System.IntPtr userData)
            {
                Console.WriteLine("SetHostAddress return " + res);
            }

            //startup DeviceControl callback
            static void startupDeviceControlCallback(int res, System.IntPtr userData)
            {
                // This runs on the native side's thread. The caller's delegate is invoked while
                // the lock is held, so it must not wait on another thread that needs the same
                // lock.
                lock (_self)
                {
                    if (_self._startupCallback != null)
                    {
                        _self._startupCallback(res);
                    }
                }
            }

            //shutdown DeviceControl callback
            static void shutdownDeviceControlCallback(int res, System.IntPtr userData)
            {
                // Same pattern for the shutdown result, so close's wrapper and then the caller's
                // callback run here under the lock.
                lock (_self)
                {
                    if (_self._shutdownCallback != null)
                    {
                        _self._shutdownCallback(res);
                    }
                }
            }

            static void internalStopCaptureCallback(int res, System.IntPtr userData)
            {
                // Delivers the stopCapture result, so the wrapper built in stopRecv runs here.
                lock (_self)
                {
                    if (_self._stopCaptureCallback != null)
                    {
                        _self._stopCaptureCallback(res);
                    }
                }
            }

            private AsyncModulesResultCallback _resetMagnetometerFactorCallback;

            // The native side calls this back after ResetMagnetometerFactor returns, so the delegate
            // behind the pointer is kept in a static field rather than made for each call.
            private static readonly InternalOpenSensorModuleCaptureServiceCallbackProc _resetMagnetometerFactorProc = ResetMagnetometerFactorCallback;

            /// <summary>
            /// A non-zero list is wrapped element by element into SensorModuleRef objects, so an
            /// empty list gives an empty array and a zero pointer gives null.
            /// </summary>
            private static void ResetMagnetometerFactorCallback(IntPtr modulev, IntPtr userData)
            {
                if (IntPtr.Zero != modulev)
                {
                    uint listSize = GetSensorModuleListSize(modulev);
                    SensorModuleRef[] refs_ = new SensorModuleRef[listSize];
                    for (uint i = 0; i < listSize; i++)
                    {
                        refs_[i] = new SensorModuleRef(GetSensorModule(i, modulev));
                    }

                    lock (_self)
                    {
                        if (_self._resetMagnetometerFactorCallback != null)
                        {
                            _self._resetMagnetometerFactorCallback(refs_);
                        }
                    }
                }
                else
                {
                    lock (_self)
                    {
                        if (_self._resetMagnetometerFactorCallback != null)
                        {
                            _self._resetMagnetometerFactorCallback(null);
                        }
                    }
                }
            }

            /// <summary>
            /// The callback is stored first. The native call then gets a zero userData and the
            /// static proc, and that proc reads the callback back from _self when the reply comes.
            /// </summary>
            public void ResetMagnetometerFactor(AsyncModulesResultCallback callback)
            {
                lock (this)
                {
                    _resetMagnetometerFactorCallback = callback;
                }

                AhrsAlgorithmControlResetMagnetometerFactor(System.IntPtr.Zero,
                _resetMagnetometerFactorProc, _ahrsAlgorithmControlRef);
            }


            //设置设备回调函数
            private int setDeviceControlCallback(UInt32 index, Delegate delegate_)
            {
                // Only the native side receives this function pointer, so the delegate behind it
                // is kept alive in _callbacks for as long as the native side may call it.
                _callbacks.Add(delegate_);
                IntPtr ptr = Marshal.GetFunctionPointerForDelegate(delegate_);
                return SetDeviceControlLong(index, ptr, _deviceControlRef);
            }

            /// <summary>
            /// Chosen over the Delegate overload when the argument is typed as
            /// InternalAsyncCallbackProc; it likewise keeps the delegate in _callbacks.
            /// </summary>
            private int setDeviceControlCallback(UInt32 index, InternalAsyncCallbackProc callback)
            {
                _callbacks.Add(callback);
                IntPtr ptr = Marshal.GetFunctionPointerForDelegate(callback);
                return SetDeviceControlLong(index, ptr, _deviceControlRef);
            }

            //设置传感器值服务回调函数
            private int setSensorModuleValueServiceCallback(UInt32 index, Delegate delegate_)
            {
                // Kept in _callbacks for the same reason as the device-control callbacks.
                _callbacks.Add(delegate_);
                IntPtr ptr = Marshal.GetFunctionPointerForDelegate(delegate_);
                return SetSensorModuleValueServiceLong(index, ptr, _sensorModuleValueServiceRef);
            }

            //传感器值服务响应回调函数
            private static void InternalOpenSensorModuleCaptureServiceCallback(IntPtr modulev,
                    IntPtr userData)
            {
                // Delivers the module list after the service opens; startRecv's wrapper treats a
                // null or empty array as failure and returns to Listening.
                if (IntPtr.Zero != modulev)
                {
                    uint listSize = GetSensorModuleListSize(modulev);
                    SensorModuleRef[] refs_ = new SensorModuleRef[listSize];
                    for (uint i = 0; i < listSize; i++)
                    {
                        refs_[i] = new SensorModuleRef(GetSensorModule(i, modulev));
                    }

                    lock (_self)
                    {
                        if (_self._AsyncModulesResultCallback != null)
                        {
                            _self._AsyncModulesResultCallback(refs_);
                        }
                    }
                }
                else
                {
                    lock (_self)
                    {
                        if (_self._AsyncModulesResultCallback != null)
                        {
                            _self._AsyncModulesResultCallback(null);
                        }
                    }
                }
            }

            void SensorModuleAGQPackCallback(IntPtr pack, IntPtr userData)
            {
                // The native struct is copied into a managed SensorModuleAgqPack before the lock
                // is taken. Any exception from the handler is caught and printed here, so it is
                // not thrown back into native code.
                SensorModuleAgqPack agqSensorPack_ =
                     (SensorModuleAgqPack)Marshal.PtrToStructure(pack, typeof(SensorModuleAgqPack));
                lock (_self)
                {
                    if (_self._asyncSensorModuleAgqPackHandler != null)
                    {
                        try
                        {
                            _self._asyncSensorModuleAgqPackHandler(agqSensorPack_);
                        }
                        catch (Exception e)
                        {
                            Console.WriteLine("SensorModuleAGQPackCallback " + e.Message);
                        }
                    }
                }
            }

            private void InternalSensorHubConnectCallback(IntPtr sensorHubRef, IntPtr userData)
            {
                lock (_self)
                {
                    if (_self._sensorHubConnectCallback != null)
                    {
                        // Each event wraps the raw hub pointer in a new SensorHubRef.
                        _self._sensorHubConnectCallback(new SensorHubRef(sensorHubRef));
                    }
                }
            }

            private void InternalSensorHubLostCallback(IntPtr sensorHubRef, IntPtr userData)
            {
                lock (_self)
                {
                    if (_self._sensorHubLostCallback != null)
                    {
                        _self._sensorHubLostCallback(new SensorHubRef(sensorHubRef));
                    }
                }
            }

            public static string StringRefToString(IntPtr stringRef)
        {
                // Reads the native character data as ANSI text up to its terminating zero byte.
                return Marshal.PtrToStringAnsi(GetStringData(stringRef));
        }

            /// <summary>
            /// Zero means not yet created; init tests each handle before creating it.
            /// </summary>
            private IntPtr _deviceControlRef;
            private IntPtr _sensorModuleValueServiceRef;
            private IntPtr _ahrsAlgorithmControlRef;
            /// <summary>
            /// A full init adds seven entries: four for device control and three for the value
            /// service.
            /// </summary>
            private System.Collections.Generic.List<Delegate> _callbacks = new System.Collections.Generic.List<Delegate>();

        }//class libcwr end.

        /// <summary>
        /// Closed shares the value 0 with None, so a test for either one matches both.
        /// </summary>
        public enum EnumWRDeviceStatus
        {
            None = 0,//初始状态
            StartListening,//开始监听
            Listening,//已经开始监听
            StartReceiving,//开始接收传感器数据
            Receiving,//正在接收传感器数据
            StopReceiving,//停止接收传感器数据
            StopListening,//停止监听
            Closed = None,//已关闭(同初始状态)
        }

        public enum EOperation
        {
            kHibernateSensorModule,
            kShutdownSensorModule
        }

        public delegate void AsyncIntResultCallback(int result);
        public delegate void AsyncModulesResultCallback(SensorModuleRef[] module);
        public delegate void AsyncSensorModuleAgqPackHandler(SensorModuleAgqPack agqPack);
        public delegate void AsyncSensorHubEventHandler(SensorHubRef sensorHubRef);

        /// <summary>
        /// Shared by every controller: created and initialised by the first constructor and cleared
        /// by Dispose.
        /// </summary>
        protected static libcwr _self;
        /// <summary>
        /// The capture frequency that startRecv passes to startCapture.
        /// </summary>
        private UInt32 freq = 90;

        /// <summary>
        /// Kept per instance even though the native wrapper is shared; it starts at None either
        /// way, since None is 0, the enum default.
        /// </summary>
        public EnumWRDeviceStatus currentStatus { get; private set; }

        public WRDeviceController()
        {
            if (_self == null)
            {
                _self = new libcwr();
                _self.init();
                currentStatus = EnumWRDeviceStatus.None;
            }
        }

        /// <summary>
        /// Parts a.b.c.d become a | b&lt;&lt;8 | c&lt;&lt;16 | d&lt;&lt;24, so parts 1, 2, 3, 4
        /// give 0x04030201. Fewer than four parts throws, a non-numeric part throws from
        /// UInt32.Parse, and a part above 255 spills into the next byte.
        /// </summary>
        public static UInt32 IpToInt(string ip)
        {
            char[] separator = new char[] { '.' };
            string[] items = ip.Split(separator);
            return UInt32.Parse(items[0]) << 0 | UInt32.Parse(items[1]) << 8 | UInt32.Parse(items[2]) << 16 | UInt32.Parse(items[3]) << 24;
        }

        //开始监听传感器,在打开之前应该满足的条件为:当前状态为EnumWRDeviceStatus.None状态,否则拒绝open操作
        public void open(UInt32 ipv4, AsyncIntResultCallback callback)
        {
            // A refused transition returns without calling callback, so the caller hears nothing
            // back.
            if (!validStatusTrans(EnumWRDeviceStatus.StartListening))
            {
                return;
            }

            // Setting the in-between status at once means a second open is refused until the
            // native reply arrives.
            currentStatus = EnumWRDeviceStatus.StartListening;
            AsyncIntResultCallback temp = (int res) => { //open传感器模块,回调
                if (res == 0)
                {
                    currentStatus = EnumWRDeviceStatus.Listening;
                }
                else
                {
                    currentStatus = EnumWRDeviceStatus.None;
                }
                Console.WriteLine("WRDeviceController currentStatus = "+currentStatus.ToString());
            };

            // Appending builds a multicast delegate whose status update runs before the caller's
            // callback.
            temp += callback;

            _self.startup(ipv4, temp);
        }

        /// <summary>
        /// Moving to the current status is always refused, and StopListening is allowed from any
        /// status but None. Otherwise, None may go only to StartListening, and Listening or
        /// Receiving may go to StartReceiving or StopReceiving. StartListening, StartReceiving and
        /// StopReceiving accept only StopListening, and StopListening accepts nothing. For example,
        /// StopReceiving to StartReceiving is refused and logged.
        /// </summary>
        public bool validStatusTrans(EnumWRDeviceStatus newStatus)
        {
            if (currentStatus != newStatus)
            {
                if (newStatus == EnumWRDeviceStatus.StopListening && currentStatus != EnumWRDeviceStatus.None) return true;

                switch (currentStatus)
                {
                    case EnumWRDeviceStatus.None:
                        if (newStatus == EnumWRDeviceStatus.StartListening) return true;
                        break;
                    case EnumWRDeviceStatus.Listening:
                        if (newStatus == EnumWRDeviceStatus.StartReceiving || newStatus == EnumWRDeviceStatus.StopListening ||
                            newStatus == EnumWRDeviceStatus.StopReceiving) return true;
                        break;
                    case EnumWRDeviceStatus.Receiving:
                        if (newStatus == EnumWRDeviceStatus.StopListening
                            || newStatus == EnumWRDeviceStatus.StopReceiving || newStatus == EnumWRDeviceStatus.StartReceiving) return true;
                        break;
                    default: break;
                }
            }

            Console.WriteLine(String.Format("WR status tranfered from {0} to {1} not allowed!", currentStatus.ToString(), newStatus.ToString()));
            return false;
        }

        //开始接收传感器数据，在open完成之后
        public void startRecv(AsyncSensorModuleAgqPackHandler packHandler, AsyncModulesResultCallback callback_)
        {
            // Allowed only from Listening or Receiving; an open still waiting on its reply refuses
            // this.
            if (!validStatusTrans(EnumWRDeviceStatus.StartReceiving))
            {
                return;
            }

            currentStatus = EnumWRDeviceStatus.StartReceiving;
            // A non-empty module array means capture started and moves the status to Receiving;
            // null or empty drops it back to Listening.
            AsyncModulesResultCallback temp = (SensorModuleRef[] module) =>
            {
                if (module != null && module.Length > 0)
                {
                    currentStatus = EnumWRDeviceStatus.Receiving;
                    Console.WriteLine("WRDeviceController currentStatus = "+currentStatus.ToString());
                }
                else
                {
                    currentStatus = EnumWRDeviceStatus.Listening;
                }
            };

            temp += callback_;

            // Uses the parameterised overload, so the service opens with flag 1 and the 90 held in
            // freq.
            _self.startCapture(packHandler, freq, temp);
        }

        public void setSensorHubConnectCallback(AsyncSensorHubEventHandler callback)
        {
            lock (_self)
            {
                // The handler sets Listening on every connect without going through
                // validStatusTrans, and the whole delegate replaces any earlier one.
                AsyncSensorHubEventHandler temp = (SensorHubRef sensorHubRef) =>
                {
                    currentStatus = EnumWRDeviceStatus.Listening;
                    Console.WriteLine("WRDeviceController currentStatus = " + currentStatus.ToString());
                };

                temp += callback;

                _self._sensorHubConnectCallback = temp;
            }
        }

        public void setSensorHubLostCallback(AsyncSensorHubEventHandler callback)
        {
            lock (_self)
            {
                // A lost hub forces None directly, from which only a new open is accepted.
                AsyncSensorHubEventHandler temp = (SensorHubRef sensorHubRef) =>
                {
                    currentStatus = EnumWRDeviceStatus.None;
                    Console.WriteLine("setSensorHubLostCallback WRDeviceController currentStatus = " + currentStatus.ToString());
                };

                temp += callback;

                _self._sensorHubLostCallback = temp;
            }
        }

        //暂停接收传感器数据,此操作类似于暂停操作
        public void stopRecv(EOperation operation_, AsyncIntResultCallback callback)
        {
            if (!validStatusTrans(EnumWRDeviceStatus.StopReceiving))
            {
                return;
            }

            currentStatus = EnumWRDeviceStatus.StopReceiving;
            AsyncIntResultCallback callback_ = (int res) =>
            {
                // Only a zero result returns to Listening; any other result leaves StopReceiving,
                // from which only close is accepted.
                if (res == 0)
                {
                    currentStatus = EnumWRDeviceStatus.Listening;
                    Console.WriteLine("WRDeviceController currentStatus = " + currentStatus.ToString());
                }
            };

            callback_ += callback;
            _self.stopCapture(operation_, callback_);
        }

        //停止监听传感器,当前状态不为None时才可以操作
        public void close(AsyncIntResultCallback callback)
        {
            // close is accepted from any status but None, so it can interrupt an open or a receive
            // that is still waiting for its reply.
            if (!validStatusTrans(EnumWRDeviceStatus.StopListening))
            {
                return;
            }

            Console.WriteLine("关闭传感器");
            currentStatus = EnumWRDeviceStatus.StopListening;
            AsyncIntResultCallback temp = (int res) =>
            {
                if (res == 0)
                {
                    currentStatus = EnumWRDeviceStatus.None;
                }
                Console.WriteLine("小白兔设备关闭完成,WRDeviceController currentStatus = " + currentStatus.ToString());
            };

            temp += callback;

            // The result returns through the slot-6 callback, which runs this wrapper and then the
            // caller's callback.
            _self.shutdown(temp);
 
        }

        private void openSensorModuleCaptureServiceCallback(IntPtr moduleListRef)
        {
        }

        public void ResetMagnetometerFactor(AsyncModulesResultCallback callback)
        {
            // The callback later receives the module list, or null when the native side returns
            // none.
            _self.ResetMagnetometerFactor(callback);
        }

        //实现Dispose方法
        public void Dispose()
        {
            UnityEngine.Debug.LogErrorFormat("释放小白兔设备");
            // unint destroys the native handles and _self is cleared, so the next constructor
            // builds and initialises a fresh wrapper. The currentStatus of existing controllers is
            // left as it was.
            if (_self != null)
            {
                _self.unint();
                _self = null;
            }
            UnityEngine.Debug.LogErrorFormat("释放小白兔设备完成");
        }

    };
}
