/*
 * Declares the entry points in vscm.unmanaged.dll that create and delete virtual smart cards,
 * using the cdecl calling convention. Strings travel as UTF-16 pointers, and each byte array is
 * passed with an explicit length. Results come back through the ref parameters.
 */
using System.Runtime.InteropServices;

namespace Valvavan.VscManagement
{
    public class UnmanagedScmWrapper
    {
        /// <summary>
        /// The instance id is sent in and read back by reference. The reboot flag marshals as a
        /// four-byte Win32 BOOL by default.
        /// </summary>
        [DllImport("vscm.unmanaged.dll", EntryPoint = "CreateSmartcard", CallingConvention = CallingConvention.Cdecl)]
        public static extern void CreateSmartcard(
            [MarshalAs(UnmanagedType.LPWStr)]string vscName,
            byte[] adminKey,
            int adminKeySize,
            byte[] puk,
            int pukSize,
            byte[] pin,
            int pinSize,
            [MarshalAs(UnmanagedType.LPWStr)] ref string instanceId,
            ref bool reboot
            );

        [DllImport("vscm.unmanaged.dll", EntryPoint = "DeleteSmartcard", CallingConvention = CallingConvention.Cdecl)]
        public static extern void DeleteSmartcard([MarshalAs(UnmanagedType.LPWStr)]string vscInstanceId, ref bool reboot);


    }
}
