/*
 * Wraps two native USB communication libraries, CUCOMLib.dll and SRCOMLib.dll. Each is loaded
 * through kernel32, and its four exports (Init, Finish, Write and Read) are bound to static
 * delegates. Every constructor increments a shared instance count and reloads both libraries under
 * a lock, and the finalizer of the last remaining instance unloads them. A static device selection
 * decides, for all instances, which library's delegates Open, Close, Send and Receive call.
 * Callers select the device, call Open, exchange data in chunks of at most 64 bytes, then call
 * Close to invoke Finish.
 */
using System;

using System.Runtime.InteropServices;
using System.Diagnostics;

namespace UsbCDC
{
    #region UsbDevice列挙型
    /// <summary>
    /// 使用するデバイスを選択
    /// </summary>
    public enum UsbDevice
    {
        /// <summary>
        /// WX_CX200 routes calls to the CU library; any other value, including WX_SR204_SR202,
        /// routes them to the SR library.
        /// </summary>
        WX_CX200,
        WX_SR204_SR202,
    }
    #endregion

    /// <summary>
    /// Instances share the loaded libraries and the device selection, but each keeps its own
    /// connection flag.
    /// </summary>
    public class UsbCommunication
    {
        #region コンストラクタ
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public UsbCommunication()
        {
            //LIBの確保
            lock (_instanceLock)
            {
                _instanceCount++;
                // The boolean result of Load is not used here. If a library or an export was
                // missing on the first load, the matching delegate stays null, and Open then
                // returns false through its catch.
                Load();
            }
        }

        /// <summary>
        /// デストラクタ
        /// </summary>
        ~UsbCommunication()
        {
            // Both handles are static and shared by every instance, so only the last instance
            // to be finalized unloads the drivers.
            lock (_instanceLock)
            {
                if (--_instanceCount == 0)
                {
                    Free(ref hDll_CUCom);
                    Free(ref hDll_SRCom);
                }
            }
        }
        #endregion

        #region 数値定義
        //送受信データバイト最大数
        private const int BUFFERSIZE = 64;
        #endregion

        #region メンバー変数
        /// <summary>
        /// USB用デバイスクラス
        /// </summary>
        static private UsbDevice _usbDevice = UsbDevice.WX_SR204_SR202;
        /// <summary>
        /// 通信の実行の状態プロパティ
        /// </summary>
        private bool _IsConnected = false;
        /// <summary>
        /// 生存しているインスタンス数（DLLを共有している数）
        /// </summary>
        static private int _instanceCount = 0;
        /// <summary>
        /// Guards _instanceCount together with the loading and freeing of the shared handles, so a
        /// constructor on one thread and a finalizer on another cannot interleave them.
        /// </summary>
        static private readonly object _instanceLock = new object();

        // CU用
        static IntPtr hDll_CUCom = IntPtr.Zero;
        /// <summary>
        /// Signatures of the four native exports. Open treats an Init result of 0 as success, and
        /// Send treats a Write result of 0 or less as an error.
        /// </summary>
        private delegate int InitDelegate();
        private delegate int FinishDelegate();
        private delegate int WriteDelegate(IntPtr writeData, int writeSize);
        private delegate int ReadDelegate(IntPtr readDatas, int readMax);
        static InitDelegate LibInit_CUCom = null;
        static FinishDelegate LibFinish_CUCom = null;
        static WriteDelegate LibWrite_CUCom = null;
        static ReadDelegate LibRead_CUCom = null;

        // SR用
        static IntPtr hDll_SRCom = IntPtr.Zero;
        static InitDelegate LibInit_SRCom = null;
        static FinishDelegate LibFinish_SRCom = null;
        static WriteDelegate LibWrite_SRCom = null;
        static ReadDelegate LibRead_SRCom = null;

        #endregion

        #region DLL関係
        /// <summary>
        /// DLLのロードをする
        /// </summary>
        [DllImport("kernel32", CharSet = CharSet.Unicode, SetLastError = true)]
        internal static extern IntPtr LoadLibrary(string lpFileName);

        /// <summary>
        /// 開放をする
        /// </summary>
        [DllImport("kernel32", SetLastError = true)]
        internal static extern bool FreeLibrary(IntPtr hModule);

        /// <summary>
        /// 関数ポインタを確保
        /// </summary>
        [DllImport("kernel32", CharSet = CharSet.Ansi, SetLastError = true)]
        internal static extern IntPtr GetProcAddress(IntPtr hModule, string lpProcName);

        /// <summary>
        /// DLL読み込み
        /// </summary>
        public static bool Load()
        {
            bool result = false;

            // The SR library is loaded only if the CU library and all four of its exports were
            // found, so the result is true only when both libraries loaded completely.
            result = LoadCU();
            if (result == false) return result;
            result = LoadSR();
            return result;
        }

        /// <summary>
        /// CU用DLL読み込み処理
        /// </summary>
        private static bool LoadCU()
        {
            // The previous handle is freed only after the new one is taken, so calling Load
            // again neither leaks the old handle nor unloads the library under an open session.
            IntPtr hOld = hDll_CUCom;

            //Dllの確保
            hDll_CUCom = LoadLibrary("CUCOMLib.dll");
            Free(ref hOld);
            if (hDll_CUCom == IntPtr.Zero)
            {
                //DLLの読み込みに失敗した場合
                return false;
            }

            IntPtr ptr = IntPtr.Zero;

            //Initの確保
            ptr = GetProcAddress(hDll_CUCom, "Init");
            // Exports are bound in order, and the first missing one returns false at once; later
            // delegates keep whatever value they held before.
            if (ptr != IntPtr.Zero)
            {
                LibInit_CUCom = Marshal.GetDelegateForFunctionPointer(ptr, typeof(InitDelegate)) as InitDelegate;
            }
            else
            {
                return false;
            }

            //Finishの確保
            ptr = GetProcAddress(hDll_CUCom, "Finish");
            if (ptr != IntPtr.Zero)
            {
                LibFinish_CUCom = Marshal.GetDelegateForFunctionPointer(ptr, typeof(FinishDelegate)) as FinishDelegate;
            }
            else
            {
                return false;
            }

            //Writeの確保
            ptr = GetProcAddress(hDll_CUCom, "Write");
            if (ptr != IntPtr.Zero)
            {
                LibWrite_CUCom = Marshal.GetDelegateForFunctionPointer(ptr, typeof(WriteDelegate)) as WriteDelegate;
            }
            else
            {
                return false;
            }

            //Readの確保
            ptr = GetProcAddress(hDll_CUCom, "Read");
            if (ptr != IntPtr.Zero)
            {
                LibRead_CUCom = Marshal.GetDelegateForFunctionPointer(ptr, typeof(ReadDelegate)) as ReadDelegate;
            }
            else
            {
                return false;
            }


            return true;
        }

        /// <summary>
        /// SR用DLL読み込み処理
        /// </summary>
        private static bool LoadSR()
        {
            // Same handle swap as LoadCU: the new handle is stored before the old one is released.
            IntPtr hOld = hDll_SRCom;

            //Dllの確保
            hDll_SRCom = LoadLibrary("SRCOMLib.dll");
            Free(ref hOld);
            if (hDll_SRCom == IntPtr.Zero)
            {
                //DLLの読み込みに失敗した場合
                return false;
            }

            IntPtr ptr = IntPtr.Zero;

            //Initの確保
            ptr = GetProcAddress(hDll_SRCom, "Init");
            if (ptr != IntPtr.Zero)
            {
                LibInit_SRCom = Marshal.GetDelegateForFunctionPointer(ptr, typeof(InitDelegate)) as InitDelegate;
            }
            else
            {
                return false;
            }

            //Finishの確保
            ptr = GetProcAddress(hDll_SRCom, "Finish");
            if (ptr != IntPtr.Zero)
            {
                LibFinish_SRCom = Marshal.GetDelegateForFunctionPointer(ptr, typeof(FinishDelegate)) as FinishDelegate;
            }
            else
            {
                return false;
            }

            //Writeの確保
            ptr = GetProcAddress(hDll_SRCom, "Write");
            if (ptr != IntPtr.Zero)
            {
                LibWrite_SRCom = Marshal.GetDelegateForFunctionPointer(ptr, typeof(WriteDelegate)) as WriteDelegate;
            }
            else
            {
                return false;
            }

            //Readの確保
            ptr = GetProcAddress(hDll_SRCom, "Read");
            if (ptr != IntPtr.Zero)
            {
                LibRead_SRCom = Marshal.GetDelegateForFunctionPointer(ptr, typeof(ReadDelegate)) as ReadDelegate;
            }
            else
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// DLLの開放
        /// </summary>
        public static void Free(ref IntPtr hDll)
        {
            // The handle is passed by ref so the static field itself is reset to zero. A second
            // call on the same field then does nothing, which lets the finalizer free both handles
            // without checking them first.
            if (hDll != IntPtr.Zero)
            {
                FreeLibrary(hDll);
                hDll = IntPtr.Zero;
            }
        }
        #endregion

        #region USBデバイス関係
        /// <summary>
        /// 使用するデバイスを選択する
        /// SelectDeviceを使用　2015/06/30
        /// </summary>
        /// <param name="usbDevice">USBデバイス</param>
        public void SelectDevice(UsbDevice usbDevice)
        {
            // _usbDevice is static, so this changes the target library for every instance,
            // including ones already open; a later Close, Send or Receive calls the newly selected
            // library.
            _usbDevice = usbDevice;
        }

        /// <summary>
        /// USB通信を行うドキュメントを作る
        /// </summary>
        public bool Open()
        {
            // If the selected library failed to load on first use, its Init delegate is null and
            // the call throws; the catch turns that into false.
            try
            {
                int lRet = 0;

                if (_usbDevice == UsbDevice.WX_CX200)
                {
                    lRet = LibInit_CUCom();
                }
                else
                {
                    lRet = LibInit_SRCom();
                }

                // A nonzero Init result leaves _IsConnected false, so Send returns 0 and Receive
                // returns -1 until a later Open succeeds.
                if (lRet != 0)
                {
                    Trace.WriteLine("Init Failed. result=" + lRet);
                    return false;
                }
                _IsConnected = true;
                return true;
            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// Usbとの接続を切断する
        /// </summary>
        public void Close()
        {
            // Finish is called only after a successful Open. The flag is cleared either way, so
            // repeated Close calls do not call Finish again.
            if (_IsConnected)
            {
                if (_usbDevice == UsbDevice.WX_CX200)
                {
                    LibFinish_CUCom();
                }
                else
                {
                    LibFinish_SRCom();
                }
            }
            _IsConnected = false;
        }

        /// <summary>
        /// Usbに送信する
        /// </summary>
        public int Send(byte[] _data)
        {
            // _data must not be null while connected. The return value is the count of bytes
            // handed over before a failure, not the last library result, and it is 0 when not
            // connected.
            int lRet = -1;
           
            int dataSize;
            int dataIndex = 0;

            if (_IsConnected)
            {
                dataSize = _data.Length;

                // Example: 150 bytes are sent as chunks of 64, 64 and 22. If all writes succeed
                // the result is 150; if the second write returns 0, the loop stops and the result
                // is 64. An empty array returns 0.
                while (dataSize > 0)
                {
                    //送信データバイト数設定
                    int useBytes = 0;
                    if (dataSize >= BUFFERSIZE)
                    {
                        useBytes = BUFFERSIZE;
                    }
                    else
                    {
                        useBytes = dataSize;
                    }

                    //送信データ設定
                    IntPtr writeDatas = Marshal.AllocCoTaskMem(useBytes);
                    try
                    {
                        // Each chunk is copied into its own unmanaged block, which the finally
                        // releases even if the copy or the write throws.
                        Marshal.Copy(_data, dataIndex, writeDatas, useBytes);

                        //送信実行
                        if (_usbDevice == UsbDevice.WX_CX200)
                        {
                            lRet = LibWrite_CUCom(writeDatas, useBytes);
                        }
                        else
                        {
                            lRet = LibWrite_SRCom(writeDatas, useBytes);
                        }
                    }
                    finally
                    {
                        Marshal.FreeCoTaskMem(writeDatas);
                    }

                    // 送信エラー
                    if (lRet <= 0)
                    {
                        break;
                    }

                    // Any positive Write result counts the whole chunk as sent, and a failed chunk
                    // is never added to dataIndex.
                    dataIndex += useBytes;
                    dataSize -= useBytes;
                }
            }
            return dataIndex;
        }

        /// <summary>
        /// Usbから受信する
        /// 受信Read関数はBUFSIZEバイト指定すると、受信バッファに受信データがBUFSIZEバイト無い場合、すぐにリターンしてしまいます。
        /// そのため、readMaxにデータを受け取る配列バイト数は必ず、BUFSIZEバイトを指定する必要があります。
        /// </summary>
        public int Receive(ref byte[] _data)
        {
            int lRet = -1;
            // The library is always asked for a full 64 bytes, as the note above requires.
            int readMax = BUFFERSIZE;
            
            try
            {
                if (_IsConnected)
                {
                    IntPtr readDatas = Marshal.AllocCoTaskMem(readMax);
                    try
                    {
                        if (_usbDevice == UsbDevice.WX_CX200)
                        {
                            lRet = LibRead_CUCom(readDatas,readMax);
                        }
                        else
                        {
                            lRet = LibRead_SRCom(readDatas, readMax);
                        }
                        // All 64 bytes are copied whatever Read returned, so when lRet is smaller,
                        // only the first lRet bytes of _data hold received data. _data must hold
                        // at least 64 bytes, or this copy throws and -1 is returned.
                        Marshal.Copy(readDatas, _data, 0, readMax);
                    }
                    finally
                    {
                        Marshal.FreeCoTaskMem(readDatas);
                    }
                }
            }
            catch
            {
                lRet = -1;
            }
            // Returns the Read result on success, or -1 when not connected or when any step threw.
            return lRet;
        }



        #endregion
    }
}
