using System;
using System.Runtime.InteropServices;
using LumosLIB;
using org.symefen.lumos.Kernel.Input.HID;

namespace org.symefen.lumos.Kernel.Input.HID {
    /// <summary>
    /// Values are bit flags and may be OR-combined.
    /// </summary>
    public enum GetModuleHandleExFlags : uint {
        /// <summary>
        /// The module name parameter is treated as an address inside the module.
        /// </summary>
        FROM_ADDRESS = 0x00000004,

        /// <summary>
        /// Pins the module - this module will not be unloaded even if the reference count goes to zero. Incompatible with
        /// GET_MODULE_HANDLE_EX_FLAG_UNCHANGED_REFCOUNT.
        /// </summary>
        PIN = 0x00000001,

        /// <summary>
        /// Prevents the reference count of the module from being incremented. Can be used to safely query other properties
        /// of the module. This prevents races if another thread frees the library while this one is querying properties,
        /// but it's the caller's responsibility to ensure that the module cannot be unloaded otherwise (for example, by
        /// holding a reference for the duration of use).
        /// </summary>
        UNCHANGED_REFCOUNT = 0x00000002,
    }

    /// <summary>
    /// Callback invoked by a windows hook.
    /// </summary>
    public delegate long HookProc( int code, IntPtr wParam, IntPtr lParam );

    /// <summary>
    /// Raw user32 and kernel32 imports for low-level hooks. The HookProc delegate handed to
    /// SetWindowsHookEx is only marshalled as a function pointer, so the caller must keep a managed
    /// reference to it for as long as the hook is installed, or the garbage collector may collect
    /// it while Windows still calls it.
    /// </summary>
    public static class HookApi {
        /// <summary>
        /// Installs an application-defined hook procedure into a hook chain.
        /// </summary>
        /// <param name="hookType">Type of the hook.</param>
        /// <param name="lpfn">The LPFN.</param>
        /// <param name="hMod">The h mod.</param>
        /// <param name="dwThreadId">The dw thread identifier.</param>
        /// <returns></returns>
        [DllImport( "user32.dll", SetLastError = true )]
        public static extern IntPtr SetWindowsHookEx( HookType hookType, [MarshalAs( UnmanagedType.FunctionPtr )]HookProc lpfn, IntPtr hMod, uint dwThreadId );

        /// <summary>
        /// Removes a hook procedure installed in a hook chain by the SetWindowsHookEx function.
        /// </summary>
        /// <param name="hhk">Handle to the hook to be removed. This parameter is a hook handle obtained by a previous call to SetWindowsHookEx.</param>
        /// <returns>
        /// <code>true</code> if the function succeeds, <code>false</code> otherwise.
        /// </returns>
        [DllImport( "user32.dll", SetLastError = true )]
        public static extern bool UnhookWindowsHookEx( IntPtr hhk );

        /// <summary>
        /// Passes the hook information to the next hook procedure in the current hook chain. A hook procedure can call this function either before or after processing the hook information.
        /// </summary>
        /// <param name="hhk">Ignored; present for compatibility with 16-bit Windows-based hook procedures. This parameter can be either NULL or the current hook handle.</param>
        /// <param name="nCode">Specifies the hook code to be passed to the next hook procedure.</param>
        /// <param name="wParam">Specifies the wParam value to be passed to the next hook procedure.</param>
        /// <param name="lParam">Specifies the lParam value to be passed to the next hook procedure.</param>
        /// <returns>This value is returned by the next hook procedure in the chain. The current hook procedure must also return this value. The meaning of the return value depends on the hook type. For more information, see the descriptions of the individual hook procedures.</returns>
        [DllImport( "user32.dll" )]
        public static extern long CallNextHookEx( IntPtr hhk, int nCode, IntPtr wParam, IntPtr lParam );

        /// <summary>
        /// Retrieves the last error code for the calling thread.
        /// </summary>
        /// <returns>The return value is the last-error code value.</returns>
        [DllImport( "kernel32.dll" )]
        public static extern uint GetLastError();

        /// <summary>
        /// Used to obtain the module handle passed as hMod to SetWindowsHookEx; the flags are a bit
        /// set, so FROM_ADDRESS can be combined with PIN or UNCHANGED_REFCOUNT, but not those two
        /// together.
        /// </summary>
        [DllImport( "kernel32.dll", CharSet = CharSet.Unicode, SetLastError = true )]
        public static extern bool GetModuleHandleExW( GetModuleHandleExFlags dwFalgs, string lpModuleName, out IntPtr phModule );
    }
}
