/*
 * Declares managed signatures for functions exported by the native PNLib library. Every call goes
 * straight to native code with the cdecl convention, and the class keeps no state of its own. Enum
 * parameters such as SensorSuitTypes, RunningMode, CalibrationTypes, PropIdentity and
 * PropInstallationPosition cross as their underlying integers, so their numbering must match what
 * the native side expects.
 */
using System;
using System.Runtime.InteropServices;

namespace PNLibCSharpImporter
{
    /// <summary>
    /// Entry points of the native PNLib motion library; Com.Torvafen.PNLibrary.PNLib adds the newer ones.
    /// </summary>
    public class PNLib
    {
        [DllImport("PNLib", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        public static extern void PNLibInit();

        [DllImport("PNLib", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        public static extern void PNLibRelease();

        [DllImport("PNLib", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        public static extern int PNCreateAvatar();

        [DllImport("PNLib", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        public static extern int PNGetAvatarCount();

        [DllImport("PNLib", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        public static extern void PNSetDataAcquisitionFrequency(int frequency);

        [DllImport("PNLib", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        public static extern void PNSetSensorSuitType(SensorSuitTypes suitType);

        [DllImport("PNLib", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        public static extern void PNSetRunningMode(RunningMode mode);

        /// <summary>
        /// The array is pinned for the call and passed as a pointer to its first byte; len tells
        /// the native side how many bytes to read, so it must not exceed data.Length.
        /// </summary>
        [DllImport("PNLib", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        public static extern void PNPushData(byte[] data, int len);

        /// <summary>
        /// Takes and returns nothing; this call and PNStopExportRawData act only on native state.
        /// </summary>
        [DllImport("PNLib", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        public static extern void PNExportRawData();

        [DllImport("PNLib", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        public static extern void PNStopExportRawData();

        /// <summary>
        /// The delegate is marshalled to a native function pointer that the garbage collector does
        /// not track, so the caller must hold a reference to the delegate for as long as the native
        /// side may call it.
        /// </summary>
        [DllImport("PNLib", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        public static extern void PNRegisterCalibrationProgressHandle(IntPtr customObject, PNCalibrationCallback handle);

        /// <summary>
        /// avatarIndex is passed through with no check, so its valid range is whatever the native
        /// library accepts.
        /// </summary>
        [DllImport("PNLib", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        public static extern void PNResetCalibrationSteps(int avatarIndex);

        [DllImport("PNLib", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        public static extern void PNCalibrateAvatar(int avatarIndex, CalibrationTypes type);

        [DllImport("PNLib", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        public static extern void PNClearAllAvatarCalibrationBufferedData();

        [DllImport("PNLib", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        public static extern void PNClearBufferAndTriggerData(int avatarIndex);

        /// <summary>
        /// A C# bool is marshalled by default as a four-byte integer, with true as nonzero.
        /// </summary>
        [DllImport("PNLib", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        public static extern void PNEnableCalculationDataBoardcast(bool enable);

        [DllImport("PNLib", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        public static extern void PNEnableBvhDataBoardcast(bool enable);

        [DllImport("PNLib", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        public static extern void PNZeroOutPosition(int avatarIndex);

        [DllImport("PNLib", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        public static extern void PNPropEnable(int avatarIndex, PropIdentity prop, bool enable);

        /// <summary>
        /// parentBoneId is a plain int passed through unchanged; no bone enum constrains it on this
        /// side.
        /// </summary>
        [DllImport("PNLib", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        public static extern void PNPropSetParent(int avatarIndex, PropIdentity prop, int parentBoneId);

        [DllImport("PNLib", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        public static extern void PNPropSetInstallationPosition(int avatarIndex, PropIdentity prop, PropInstallationPosition position);

        /// <summary>
        /// Fills status (allocated by the caller) with each bone's receiving rate.
        /// </summary>
        [DllImport("PNLib", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        public static extern void PNGetSensorReceivingStatus(int avatarIndex, float[] status);
    }
}
