/*
 * Wraps a native calibration routine: the managed overload copies the configuration struct into
 * unmanaged memory, passes that pointer to the native entry point, frees the memory and returns
 * the native result.
 */
using System;
using System.Runtime.InteropServices;

namespace Com.Torvafen.EmagCalib
{
    public class EmagCalib
    {
        [DllImport("emagcalib", EntryPoint = "emag_calib_msp")]
        public static extern bool emag_calib_msp(short[] pDataSet, uint DataSetNum, uint Kth, float P, float Radii_cof, bool outliers_detector_enable, IntPtr pCfg, float[] rot, float[] x0);

        public static Boolean emag_calib_msp(short[] pDataSet, uint DataSetNum, uint Kth, float P, float Radii_cof, bool outliers_detector_enable, EMAG_CALIB_CFG_t pCfg, float[] rot, float[] x0)
        {
            
            int nSize = Marshal.SizeOf(typeof(EMAG_CALIB_CFG_t));
            IntPtr pCfgPtr = Marshal.AllocHGlobal(nSize);
            Marshal.StructureToPtr(pCfg, pCfgPtr, true);

            bool ret = emag_calib_msp(pDataSet, DataSetNum, Kth, P, Radii_cof, outliers_detector_enable ,pCfgPtr ,rot, x0);

            // The configuration is copied in but never read back after the call, so pCfg itself is
            // left unchanged.
            Marshal.FreeHGlobal(pCfgPtr);
            return ret;
        }
    } 
}
