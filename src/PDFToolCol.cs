internal partial class Module1
{
    /// <summary>
    /// Pinned at a fixed address. DomainUnload swaps it to 1 with Interlocked.Exchange, so only the
    /// first caller that sees 0 runs the unload steps. ResetExitStarted puts it back to 0.
    /// </summary>
    [System.Runtime.CompilerServices.FixedAddressValueType]
    internal static int exitStarted;

    /// <summary>
    /// In the code shown, the only write to this state is ResetStartupLockState, which sets it to
    /// its default value.
    /// </summary>
    [System.Runtime.CompilerServices.FixedAddressValueType]
    internal static i.Progress.State startupLockState;

    /// <summary>
    /// The flag is pinned at a fixed address. In the code shown, it is only cleared, by
    /// ResetVcclritReason.
    /// </summary>
    [System.Runtime.CompilerServices.FixedAddressValueType]
    internal static bool vcclritReasonSet;

    /// <summary>
    /// Only ResetStartupState writes this state in the code shown, and it sets it to its default
    /// value.
    /// </summary>
    [System.Runtime.CompilerServices.FixedAddressValueType]
    internal static i.Progress.State startupState;

    /// <summary>
    /// DomainUnload does nothing while this is 0, so cleanup on domain unload needs a nonzero value
    /// here. ResetManagedApp sets it back to 0.
    /// </summary>
    [System.Runtime.CompilerServices.FixedAddressValueType]
    internal static int managedApp;

    /// <summary>
    /// Only ResetStartupCatchState writes this state in the code shown, and it sets it to its
    /// default.
    /// </summary>
    [System.Runtime.CompilerServices.FixedAddressValueType]
    internal static i.Progress.State startupCatchState;

    /// <summary>
    /// Only ResetStartupEndState writes this state in the code shown, and it sets it to its
    /// default.
    /// </summary>
    [System.Runtime.CompilerServices.FixedAddressValueType]
    internal static i.Progress.State startupEndState;

    /// <summary>
    /// _initatexit_app_domain sets this to 32. That is the number of entries its 128-byte table
    /// holds at 4 bytes each, which is the pointer width implied by the int casts used throughout
    /// this class.
    /// </summary>
    [System.Runtime.CompilerServices.FixedAddressValueType]
    internal static uint __exit_list_size_app_domain;

    [System.Runtime.CompilerServices.MethodImpl(
        System.Runtime.CompilerServices.MethodImplOptions.Unmanaged |
        System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity()]
    public static extern unsafe void* _getFiberPtrId();

    [System.Runtime.CompilerServices.FixedAddressValueType]
    internal static i.o onExitBegin;

    [System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true,
        CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImpl(
        System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity()]
    public static extern void _amsg_exit(
        int p0);

    [System.Runtime.CompilerServices.MethodImpl(
        System.Runtime.CompilerServices.MethodImplOptions.Unmanaged |
        System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity()]
    public static extern void __security_init_cookie();

    /// <summary>
    /// _initatexit_app_domain points this at the start of the unmanaged table it allocates.
    /// </summary>
    [System.Runtime.CompilerServices.FixedAddressValueType]
    internal static unsafe delegate*<void>* __onexitbegin_app_domain;

    /// <summary>
    /// This is set equal to the begin pointer when the table is allocated, so begin == end marks an
    /// empty list.
    /// </summary>
    [System.Runtime.CompilerServices.FixedAddressValueType]
    internal static unsafe delegate*<void>* __onexitend_app_domain;

    /// <summary>
    /// This is the Win32 Sleep call, and its argument is a delay in milliseconds.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true,
        CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
    [System.Runtime.CompilerServices.MethodImpl(
        System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity()]
    public static extern void Sleep(
        uint p0);

    /// <summary>
    /// Initialize calls this overload with the text held in the language-support handle and the
    /// exception that stopped loading.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true,
        CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImpl(
        System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity()]
    public static extern void kq(
        string p0, System.Exception p1);
    /// <summary>
    /// This overload takes the message alone.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true,
        CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImpl(
        System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity()]
    public static extern void kq(
        string p0);
    [System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true,
        CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImpl(
        System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity()]
    public static extern void kr();

    /// <summary>
    /// Cleanup calls this with the exception that triggered cleanup first and the exception thrown
    /// during cleanup second (null when the thrown object was not a System.Exception).
    /// </summary>
    [System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true,
        CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImpl(
        System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity()]
    public static extern void ks(
        System.Exception p0, System.Exception p1);

    /// <summary>
    /// RegisterUnloadEvents passes a handler that wraps DomainUnload to this call.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true,
        CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImpl(
        System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity()]
    public static extern void kt(
        System.EventHandler p0);
    /// <summary>
    /// ExitCallback calls this only while br is true, and then resets the native startup state.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true,
        CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImpl(
        System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity()]
    public static extern void _cexit();

    [System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true,
        CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImpl(
        System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity()]
    public static extern void terminate();

    [System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true,
        CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImpl(
        System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity()]
    public static extern unsafe int __FrameUnwindFilter(
        _EXCEPTION_POINTERS* p0);

    /// <summary>
    /// With the ThisCall convention, the first std.ad* argument is passed as the instance pointer.
    /// The same applies to every ThisCall import that follows.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true,
        CallingConvention = System.Runtime.InteropServices.CallingConvention.ThisCall)]
    [System.Runtime.CompilerServices.MethodImpl(
        System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity()]
    public static extern unsafe void kv(
        std.ad* p0);

    [System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true,
        CallingConvention = System.Runtime.InteropServices.CallingConvention.ThisCall)]
    [System.Runtime.CompilerServices.MethodImpl(
        System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity()]
    public static extern unsafe std.ad* kw(
        std.ad* p0, sbyte* p1);

    [System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true,
        CallingConvention = System.Runtime.InteropServices.CallingConvention.ThisCall)]
    [System.Runtime.CompilerServices.MethodImpl(
        System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity()]
    public static extern unsafe sbyte* kx(
        std.ad* p0);

    /// <summary>
    /// The Create*Instance methods request raw blocks from this: 148 bytes for CPDFPageInfo and 4
    /// bytes for CPDFMerge and CSepImageMerge. They check the result for null before using it.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true,
        CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImpl(
        System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity()]
    public static extern unsafe void* @new(
        uint p0);
    [System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true,
        CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImpl(
        System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity()]
    public static extern unsafe void ky(
        void* p0);
    /// <summary>
    /// Create*Instance calls this to release a block after a failed construction step. The
    /// Free*Instance methods call it to release both the inner block and the outer block.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true,
        CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImpl(
        System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity()]
    public static extern unsafe void delete(
        void* p0);

    [System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true,
        CallingConvention = System.Runtime.InteropServices.CallingConvention.ThisCall)]
    [System.Runtime.CompilerServices.MethodImpl(
        System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity()]
    public static extern unsafe std.ad* kz(
        std.ad* p0);

    [System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true,
        CallingConvention = System.Runtime.InteropServices.CallingConvention.ThisCall)]
    [System.Runtime.CompilerServices.MethodImpl(
        System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity()]
    public static extern unsafe std.ad* la(
        std.ad* p0, sbyte* p1);

    [System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true,
        CallingConvention = System.Runtime.InteropServices.CallingConvention.ThisCall)]
    [System.Runtime.CompilerServices.MethodImpl(
        System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity()]
    public static extern unsafe uint lb(
        std.ad* p0);

    [System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true,
        CallingConvention = System.Runtime.InteropServices.CallingConvention.ThisCall)]
    [System.Runtime.CompilerServices.MethodImpl(
        System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity()]
    public static extern unsafe std.ad* kz(
        std.ad* p0, sbyte* p1);

    [System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true,
        CallingConvention = System.Runtime.InteropServices.CallingConvention.ThisCall)]
    [System.Runtime.CompilerServices.MethodImpl(
        System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity()]
    public static extern unsafe std.ad* la(
        std.ad* p0, std.ad* p1);

    [System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true,
        CallingConvention = System.Runtime.InteropServices.CallingConvention.ThisCall)]
    [System.Runtime.CompilerServices.MethodImpl(
        System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity()]
    public static extern unsafe uint lc(
        std.ad* p0, sbyte p1, uint p2);

    [System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true,
        CallingConvention = System.Runtime.InteropServices.CallingConvention.ThisCall)]
    [System.Runtime.CompilerServices.MethodImpl(
        System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity()]
    public static extern unsafe std.ad* ld(
        std.ad* p0, std.ad* p1, uint p2, uint p3);

    [System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true,
        CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
    [System.Runtime.CompilerServices.MethodImpl(
        System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity()]
    public static extern unsafe uint GetModuleFileNameA(
        HINSTANCE__* p0, sbyte* p1, uint p2);

    [System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true,
        CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
    [System.Runtime.CompilerServices.MethodImpl(
        System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity()]
    public static extern unsafe int WideCharToMultiByte(
        uint p0, uint p1, char* p2, int p3, sbyte* p4, int p5, sbyte* p6, int* p7);

    [System.Runtime.CompilerServices.MethodImpl(
        System.Runtime.CompilerServices.MethodImplOptions.Unmanaged |
        System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity()]
    public static extern unsafe HINSTANCE__* le(
        ATL.CAtlBaseModule* p0, int p1);

    [System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true,
        CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
    [System.Runtime.CompilerServices.MethodImpl(
        System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity()]
    public static extern unsafe HRSRC__* FindResourceExA(
        HINSTANCE__* p0, sbyte* p1, sbyte* p2, ushort p3);

    [System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true,
        CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
    [System.Runtime.CompilerServices.MethodImpl(
        System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity()]
    public static extern unsafe void* LoadResource(
        HINSTANCE__* p0, HRSRC__* p1);

    [System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true,
        CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
    [System.Runtime.CompilerServices.MethodImpl(
        System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity()]
    public static extern unsafe void* LockResource(
        void* p0);

    [System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true,
        CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
    [System.Runtime.CompilerServices.MethodImpl(
        System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity()]
    public static extern unsafe uint SizeofResource(
        HINSTANCE__* p0, HRSRC__* p1);

    [System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true,
        CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
    [System.Runtime.CompilerServices.MethodImpl(
        System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity()]
    public static extern unsafe HRSRC__* FindResourceA(
        HINSTANCE__* p0, sbyte* p1, sbyte* p2);

    [System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true,
        CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
    [System.Runtime.CompilerServices.MethodImpl(
        System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity()]
    public static extern unsafe int InterlockedIncrement(
        int* p0);

    [System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true,
        CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImpl(
        System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity()]
    public static extern unsafe byte* _mbschr(
        byte* p0, uint p1);

    [System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true,
        CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImpl(
        System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity()]
    public static extern unsafe int _mbsicmp(
        byte* p0, byte* p1);

    [System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true,
        CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
    [System.Runtime.CompilerServices.MethodImpl(
        System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity()]
    public static extern unsafe int InterlockedDecrement(
        int* p0);

    [System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true,
        CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
    [System.Runtime.CompilerServices.MethodImpl(
        System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity()]
    public static extern unsafe void _CxxThrowException(
        void* p0, _s__ThrowInfo* p1);

    /// <summary>
    /// This is the CRT bounded move. The second argument is the destination capacity and the fourth
    /// is the byte count to move; the same order applies to memcpy_s below.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true,
        CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImpl(
        System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity()]
    public static extern unsafe int memmove_s(
        void* p0, uint p1, void* p2, uint p3);

    [System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true,
        CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImpl(
        System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity()]
    public static extern unsafe int memcpy_s(
        void* p0, uint p1, void* p2, uint p3);

    [System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true,
        CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
    [System.Runtime.CompilerServices.MethodImpl(
        System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity()]
    public static extern unsafe void DeleteCriticalSection(
        _RTL_CRITICAL_SECTION* p0);

    [System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true,
        CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImpl(
        System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity()]
    public static extern unsafe void free(
        void* p0);

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool IsDllMainReasonValid()
    {
        // The result is false in only one case: the DLL-main reason is 0 or 1 and the vcclrit
        // reason is still uint.MaxValue. For example, reasons (1, MaxValue) give false, while (1,
        // 5), (MaxValue, anything) and (2, MaxValue) each give true.
        return (__native_dllmain_reason == uint.MaxValue || __native_vcclrit_reason != uint.MaxValue || (__native_dllmain_reason != 1 && __native_dllmain_reason != 0)) ? true : false;
    }

    internal static unsafe int KeepModuleAlive(void* cookie)
    {
        // The cookie argument is ignored. The method only passes a boxed constant to GC.KeepAlive
        // and reports 0.
        System.GC.KeepAlive(int.MaxValue);
        return 0;
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool NeedsNativeStartup()
    {
        // The result is true in two cases. The first is when en() holds and bl is false. The
        // second is when eo() holds, bn is false and native startup is still uninitialized.
        // ExitCallback clears bl and bn and can reset the state, which makes this true again.
        return ((en() && !bl) || (eo() && !bn && __native_startup_state == __enative_startup_state.uninitialized)) ? true : false;
    }

    internal static void ResetManagedApp()
    {
        // Setting this to 0 makes DomainUnload skip all cleanup until the value is set nonzero
        // again.
        managedApp = 0;
    }

    internal static void ResetExitStarted()
    {
        // Setting this to 0 lets the Interlocked.Exchange in DomainUnload succeed again, so unload
        // cleanup can run once more.
        exitStarted = 0;
    }

    internal static void ResetVcclritReason()
    {
        // This clears the only flag named for the vcclrit reason. IsDllMainReasonValid reads a
        // separate field and is not affected.
        vcclritReasonSet = false;
    }

    internal static void ResetStartupCatchState()
    {
        // This resets the startup catch state to its default value.
        startupCatchState = default(i.Progress.State);
    }

    internal static void ResetStartupState()
    {
        // This resets the startup state to its default value.
        startupState = default(i.Progress.State);
    }

    internal static void ResetStartupEndState()
    {
        // This resets the startup end state to its default value.
        startupEndState = default(i.Progress.State);
    }

    internal static void ResetStartupLockState()
    {
        // This resets the startup lock state to its default value.
        startupLockState = default(i.Progress.State);
    }

    internal static unsafe void InitializeDefaultDomain(i.LanguageSupport* a)
    {
        // The handle text is replaced before eq runs. If eq throws, anything that later reads the
        // handle with GetHandleString gets a message that names this step.
        SetHandleString((k*)a, "The C++ module failed to load while attempting to initialize the default appdomain.\n");
        eq();
    }

    [System.Diagnostics.DebuggerStepThrough()]
    internal static unsafe void RegisterUnloadEvents(i.LanguageSupport* a)
    {
        // As in InitializeDefaultDomain, the message is set first, so a failure while kt registers
        // DomainUnload leaves text describing the registration step.
        SetHandleString((k*)a, "The C++ module failed to load during registration for the unload events.\n");
        kt(new System.EventHandler(DomainUnload));
    }

    internal static void InvokeAppExitCallback()
    {
        // Cleanup goes through this wrapper, while DomainUnload calls _app_exit_callback directly.
        // Both reach the same callback.
        _app_exit_callback();
    }

    internal static unsafe int ExitCallback(void* cookie)
    {
        // The steps run in order: the exit callback first, then bl is cleared. When br is set,
        // _cexit runs, the native state goes back to uninitialized and br is cleared. Last, bn is
        // cleared, and the method always returns 0.
        _exit_callback();
        bl = false;

        if (br)
        {
            _cexit();
            // Resetting to uninitialized (together with clearing bn below) is what lets the second
            // clause of NeedsNativeStartup become true again.
            __native_startup_state = __enative_startup_state.uninitialized;
            br = false;
        }

        bn = false;
        return 0;
    }

    [System.Runtime.ConstrainedExecution.ReliabilityContract(System.Runtime.ConstrainedExecution.Consistency.WillNotCorruptState, System.Runtime.ConstrainedExecution.Cer.Success)]
    [System.Runtime.ConstrainedExecution.PrePrepareMethod()]
    internal static void DomainUnload(object source, System.EventArgs arguments)
    {
        // If it's not cleaned up yet and not already being cleaned up it's safe to clean up
        if (managedApp != 0 && System.Threading.Interlocked.Exchange(ref exitStarted, 1) == 0)
        {
            // The shared counter bo is read before the callback runs, and only the caller that
            // takes it to zero runs fh. For example, with bo at 2 the first decrement gives 1 and
            // fh is skipped; the next gives 0 and fh runs. The callback itself runs on every pass
            // that gets past the guard.
            bool performDomainUninit = System.Threading.Interlocked.Decrement(ref bo) == 0;
            _app_exit_callback();

            if (performDomainUninit)
            {
                // fh runs at most once per count reaching zero, and only after the app exit
                // callback has finished.
                fh();
            }
        }
    }

    [System.Diagnostics.DebuggerStepThrough()]
    [System.Runtime.ConstrainedExecution.ReliabilityContract(System.Runtime.ConstrainedExecution.Consistency.WillNotCorruptState, System.Runtime.ConstrainedExecution.Cer.Success)]
    internal static unsafe void Cleanup(i.LanguageSupport* a, System.Exception innerException)
    {
        try
        {
            // A failed Initialize has already incremented bo, so this decrement balances it. When
            // that was the only reference, the count reaches 0 and fh runs.
            bool performDomainUninit = System.Threading.Interlocked.Decrement(ref bo) == 0;
            InvokeAppExitCallback();
            if (performDomainUninit)
            {
                fh();
            }
        }
        catch (System.Exception e)
        {
            // An exception raised during cleanup is handed to ks together with the original
            // failure, and Cleanup itself returns normally.
            ks(innerException, e);
        }
        catch
        {
            // The untyped catch handles a thrown object that is not a System.Exception. It has no
            // exception to pass, so it sends null in its place.
            ks(innerException, null);
        }
    }

    [System.Diagnostics.DebuggerStepThrough()]
    [System.Runtime.ConstrainedExecution.ReliabilityContract(System.Runtime.ConstrainedExecution.Consistency.WillNotCorruptState, System.Runtime.ConstrainedExecution.Cer.Success)]
    internal static unsafe void Initialize(i.LanguageSupport* a)
    {
        // This records whether bo has been incremented. The catch blocks call Cleanup only when it
        // is true, so bo is never decremented without a matching increment.
        bool destructorValid = false;
        System.Runtime.CompilerServices.RuntimeHelpers.PrepareConstrainedRegions();
        try
        {
            // A generic message is stored before fe runs. If a more specific step fails without
            // setting its own text, the catch still has this message to report.
            SetHandleString((k*)a, "The C++ module failed to load.\n");
            System.Runtime.CompilerServices.RuntimeHelpers.PrepareConstrainedRegions();
            try
            {
            }
            finally
            {
                // The increment and the flag are set inside the finally of an empty try in a
                // prepared constrained region, so a thread abort cannot land between them. Either
                // both happen or neither does.
                System.Threading.Interlocked.Increment(ref bo);
                destructorValid = true;
            }

            // fe receives the same language-support block whose handle the catch blocks read.
            fe(a);
        }
        catch (System.Exception e)
        {
            if (destructorValid)
            {
                Cleanup(a, e);
            }
            // The message reported is whatever text the handle holds at the moment of failure.
            // That may be set by a later step, for example InitializeDefaultDomain or
            // RegisterUnloadEvents.
            kq(GetHandleString((k*)a), e);
        }
        catch
        {
            if (destructorValid)
            {
                Cleanup(a, null);
            }

            // The same report is made for a non-Exception throw, with null in place of the
            // exception.
            kq(GetHandleString((k*)a), (System.Exception)null);
        }
    }

    internal static unsafe i.LanguageSupport* ConstructLanguageSupport(i.LanguageSupport* a)
    {
        // The struct's first four bytes receive a new GCHandle. This must happen before
        // SetHandleString, GetHandleString or DestructLanguageSupport use the same pointer.
        AllocStringHandle((k*)a);
        return a;
    }

    internal static unsafe void DestructLanguageSupport(i.LanguageSupport* a)
    {
        // This releases the handle made in ConstructLanguageSupport and leaves 0 in the struct's
        // first field.
        FreeStringHandle((k*)a);
    }

    // ************************************************
    // Global Functions for string handling

    [System.Diagnostics.DebuggerStepThrough()]
    internal static unsafe k* AllocStringHandle(k* a)
    {
        // Alloc(null) creates a normal handle with no target yet; SetHandleString fills the target
        // later. The handle value is stored as an int in the first four bytes of *a, so it must
        // fit in 32 bits.
        System.IntPtr value = (System.IntPtr)System.Runtime.InteropServices.GCHandle.Alloc(null);
        *(int*)a = value.ToInt32();
        return a;
    }

    [System.Diagnostics.DebuggerStepThrough()]
    internal static unsafe void FreeStringHandle(k* a)
    {
        // The handle is rebuilt from the stored int. If that int is already 0, the conversion to
        // GCHandle throws InvalidOperationException, so freeing twice fails rather than silently
        // passing.
        System.IntPtr value = new System.IntPtr(*(int*)a);
        System.Runtime.InteropServices.GCHandle handle = (System.Runtime.InteropServices.GCHandle)value;
        handle.Free();
        *(int*)a = 0;
    }

    [System.Diagnostics.DebuggerStepThrough()]
    internal static unsafe k* SetHandleString(k* a, string t)
    {
        // Setting Target replaces any earlier string, and the handle keeps the new string alive.
        // The same pointer is returned so the call can be chained.
        System.IntPtr value = new System.IntPtr(*(int*)a);
        System.Runtime.InteropServices.GCHandle handler = (System.Runtime.InteropServices.GCHandle)value;
        handler.Target = t;
        return a;
    }

    internal static unsafe string GetHandleString(k* a)
    {
        System.IntPtr value = new System.IntPtr(*(int*)a);
        System.Runtime.InteropServices.GCHandle temp = (System.Runtime.InteropServices.GCHandle)value;
        // This returns null if no string was ever set. It throws InvalidCastException if the
        // handle holds a non-string target.
        return (string)temp.Target;
    }

    internal static unsafe void RegisterAppDomainExit()
    {
        // The address of fv is handed to _atexit_m_appdomain for later invocation.
        _atexit_m_appdomain(&fv);
    }

    [System.Diagnostics.DebuggerStepThrough()]
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool EnsureClrLoaded()
    {
        // fs runs only when ft() is false. ft() is then asked again, so the result reflects the
        // state after fs rather than the first check.
        if (!ft())
        {
            fs();
        }

        return ft();
    }

    [System.Diagnostics.DebuggerStepThrough()]
    internal static unsafe int _initatexit_m()
    {
        // v0 is simply true, so the branch runs when EnsureClrLoaded succeeds. The method returns
        // 1 only in that case and 0 otherwise.
        bool v0 = true;
        int v1 = 0;

        if (EnsureClrLoaded() == v0)
        {
            // 128 bytes hold 32 entries of 4 bytes. ca and bz both start at the beginning, which
            // marks an empty list, and bx records the 32-entry capacity. AllocHGlobal throws
            // OutOfMemoryException if the memory cannot be obtained.
            System.IntPtr a = System.Runtime.InteropServices.Marshal.AllocHGlobal(128);
            ca = (delegate*<void>*)a.ToPointer();
            bz = ca;
            bx = 32;
            v1 = 1;
        }

        return v1;
    }

    [System.Diagnostics.DebuggerStepThrough()]
    internal static unsafe int _initatexit_app_domain()
    {
        // Unlike _initatexit_m, this returns 1 even when EnsureClrLoaded fails. In that case the
        // app-domain table pointers are left unset.
        bool v0 = true;

        if (EnsureClrLoaded() == v0)
        {
            // This allocates the same 128-byte, 32-entry layout as _initatexit_m, but for the
            // app-domain begin and end pointers and size.
            System.IntPtr a = System.Runtime.InteropServices.Marshal.AllocHGlobal(128);
            __onexitbegin_app_domain = (delegate*<void>*)a.ToPointer();
            __onexitend_app_domain = __onexitbegin_app_domain;
            __exit_list_size_app_domain = 32;
        }

        return 1;
    }

    [System.Diagnostics.DebuggerStepThrough()]
    internal static unsafe System.ValueType GetHandleFromPointer(i.o* a)
    {
        // The first four bytes of *a are read as a GCHandle value, and 0 is taken to mean no
        // handle.
        uint memHandle = (uint)(*(int*)a);
        if (memHandle != 0)
        {
            System.IntPtr v0 = new System.IntPtr(memHandle);
            // The return type is ValueType rather than GCHandle, so the zero case can return null
            // while a live handle is returned boxed.
            return (System.ValueType)System.Runtime.InteropServices.GCHandle.FromIntPtr(v0);
        }

        return (System.ValueType)null;
    }

    [System.Diagnostics.DebuggerStepThrough()]
    internal static System.ModuleHandle GetThisModuleHandle()
    {
        // This returns the handle of the module that defines i.ThisModule, which
        // ResolveFunctionPointer uses to resolve tokens.
        return typeof(i.ThisModule).Module.ModuleHandle;
    }

    [System.Diagnostics.DebuggerStepThrough()]
    internal static unsafe delegate*<void*> ResolveFunctionPointer(delegate*<void*> methodToken)
    {
        // The pointer's value is not called. It is read as an int metadata token, resolved to a
        // method in this module, and replaced by that method's native entry address.
        return (delegate*<void*>)GetThisModuleHandle().ResolveMethodHandle((int)(void*)methodToken).GetFunctionPointer().ToPointer();
    }

    [System.Diagnostics.DebuggerStepThrough()]
    internal static unsafe void FreeTypeHandle(ae* a)
    {
        // This follows the same rule as FreeStringHandle: it rebuilds the handle from the first
        // int, frees it and zeroes the field, and a zero field makes the conversion throw.
        System.IntPtr value = new System.IntPtr(*(int*)a);
        System.Runtime.InteropServices.GCHandle handle = (System.Runtime.InteropServices.GCHandle)value;
        handle.Free();
        *(int*)a = 0;
    }

    internal static unsafe System.Type GetTypeHandleTarget(ae* a)
    {
        System.IntPtr value = new System.IntPtr(*(int*)a);
        System.Runtime.InteropServices.GCHandle temp = (System.Runtime.InteropServices.GCHandle)value;
        // The cast throws InvalidCastException when the handle's target is not a System.Type, and
        // it yields null when there is no target.
        return (System.Type)temp.Target;
    }

    [System.Diagnostics.DebuggerStepThrough()]
    internal static unsafe void FreeObjectHandle(af* a)
    {
        // This frees the object handle in the first int and writes 0 back, following the same
        // single-free rule as the other handle helpers.
        System.IntPtr value = new System.IntPtr(*(int*)a);
        System.Runtime.InteropServices.GCHandle handle = (System.Runtime.InteropServices.GCHandle)value;
        handle.Free();
        *(int*)a = 0;
    }

    internal static unsafe object GetObjectHandleTarget(af* a)
    {
        System.IntPtr value = new System.IntPtr(*(int*)a);
        System.Runtime.InteropServices.GCHandle temp = (System.Runtime.InteropServices.GCHandle)value;
        // The target is returned uncast, so any object, or null, can come back.
        return temp.Target;
    }

    // Convert the managed str to ascii str
    internal static unsafe void ManageStr2UnManagerStr(string managerStr, std.ad* unManagerStr)
    {
        sbyte* pUnManagerStr;
        // StringToHGlobalAnsi converts with the system ANSI code page. For a null string it
        // returns IntPtr.Zero, so la then receives a null pointer.
        System.IntPtr pManageStr = System.Runtime.InteropServices.Marshal.StringToHGlobalAnsi(managerStr);
        pUnManagerStr = (sbyte*)pManageStr.ToPointer();
        // The buffer is freed on the next line, so la must copy the bytes before it returns rather
        // than keep the pointer.
        la(unManagerStr, pUnManagerStr);
        System.Runtime.InteropServices.Marshal.FreeHGlobal(pManageStr);
    }

    // Create CPDFPageInfo instance
    internal static unsafe void* CreatePDFInfoInstance()
    {
        void* result;
        // 148 raw bytes are requested and treated as a CPDFPageInfo. Construction is left to ib.
        CPDFPageInfo* pTemp = (CPDFPageInfo*)@new(148);

        bool __nativeCleanupStarted = false;

        try
        {
            if (pTemp != null)
            {
                // Whatever ib returns is handed back to the caller, not pTemp itself.
                result = ib(pTemp);
            }
            else
            {
                result = null;
            }

            // The flag is set only after ib returns. If ib throws, the finally block frees the raw
            // block; on success, ownership passes to the caller. A null allocation also reaches
            // this line, so delete is never called with null.
            __nativeCleanupStarted = true;
        }
        finally
        {
            if ( ! __nativeCleanupStarted ) { delete((void*)pTemp); }
        }

        return result;
    }

    // Open the specified PDF file to be saved
    internal static unsafe int CreatePDFInfo(void* hHandle, sbyte* strMergeDstPDFFile, sbyte* strPassword)
    {
        // Like most wrappers here, this returns -1 for a null handle and otherwise passes ig's
        // result through unchanged.
        int retVal = -1;
        if (hHandle != null)
        {
            retVal = ig((CPDFPageInfo*)hHandle, strMergeDstPDFFile, strPassword);
        }

        return retVal;                
    }
    
    // Is the preseparated page exist. 
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool IsPreseparatedPageExist(void* hHandle)
    {
        // A null handle gives false, which cannot be told apart from "no preseparated page".
        bool retVal = false;
        if (hHandle != null)
        {
            retVal = ik((CPDFPageInfo*)hHandle);
        }

        return  retVal ;
    }

    // Is the composite page exist.
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool IsCompositePageExist(void* hHandle)
    {
        // A null handle gives false, the same answer as "no composite page".
        bool retVal = false;
        if (hHandle != null)
        {
            retVal = il((CPDFPageInfo*)hHandle);
        }

        return retVal;
    }

    // The PDF physical page number.
    internal static unsafe int GetPDFInfoPageNum(void* hHandle)
    {
        // A null handle gives 0 here, not -1, so a missing handle looks the same as a file with no
        // pages.
        int retVal = 0;
        if (hHandle != null)
        {
            retVal = im((CPDFPageInfo*)hHandle);
        }

        return retVal;
    }

    // The PDF physical page size.
    internal static unsafe int GetPDFInfoPageSize(void* hHandle, int nPageNum, float* fWidth, float* fHeight, bool* bPreseparatedPage)
    {
        // Results come back through fWidth, fHeight and bPreseparatedPage. When the handle is null
        // they are not written and the method returns -1.
        int retVal = -1;
        if (hHandle != null)
        {
            retVal = io((CPDFPageInfo*)hHandle, nPageNum, fWidth, fHeight, bPreseparatedPage);
        }

        return retVal;
    }

    // The PDF logic page number.
    internal static unsafe int GetPDFInfoLogicPageNum(void* hHandle)
    {
        // As with the physical count, a null handle gives 0, not -1.
        int retVal = 0;
        if (hHandle != null)
        {
            retVal = iq((CPDFPageInfo*)hHandle);
        }

        return retVal;
    }

    // The PDF logic age size.
    internal static unsafe int GetPDFInfoLogicPageSize(void* hHandle, int nLogicPageNum, float* fWidth, float* fHeight, bool* bPreseparatedPage)
    {
        // nLogicPageNum indexes logic pages, unlike the physical index taken by
        // GetPDFInfoPageSize. The out pointers are left untouched on a null handle.
        int retVal = -1;
        if (hHandle != null)
        {
            retVal = ir((CPDFPageInfo*)hHandle, nLogicPageNum, fWidth, fHeight, bPreseparatedPage);
        }

        return retVal;
    }

    // close the specified PDF file.
    internal static unsafe int ClosePDFInfo(void* hHandle)
    {
        // Closing does not free the object, and no method shown here frees a CPDFPageInfo
        // instance.
        int retVal = -1;
        if (hHandle != null)
        {
            retVal = iu((CPDFPageInfo*)hHandle);
        }

        return retVal;
    }

    // create CPDFMerge instance
    internal static unsafe void* CreatePDFMergeInstance()
    {
        void* result;
        // Only 4 bytes are requested. What gh builds in them becomes the handle, which
        // FreePDFMergeInstance later reads as a single 32-bit pointer.
        CPDFMerge* pTemp = (CPDFMerge*)@new(4);

        bool __nativeCleanupStarted = false;

        try
        {
            if (pTemp != null)
            {
                result = gh(pTemp);
            }
            else
            {
                result = null;
            }

            // The same ownership rule applies as in CreatePDFInfoInstance: the block is deleted
            // only if gh throws.
            __nativeCleanupStarted = true;
        }
        finally
        {
            if (!__nativeCleanupStarted) { delete((void*)pTemp); }
        }

        return result;
    }

    // open the specified PDF file to be saved
    internal static unsafe int CreatePDFMerge(void* hHandle, sbyte* strMergeDstPDFFile)
    {
        int retVal = -1;
        if (hHandle != null)
        {
            // This is equivalent to CreatePDFMerge2 with a null password.
            retVal = gi((CPDFMerge*)hHandle, strMergeDstPDFFile, null);
        }

        return retVal;
    }

    // Create new PDF with password to be saved
    internal static unsafe int CreatePDFMerge2(void* hHandle, sbyte* strMergeDstPDFFile, sbyte* strPassword)
    {
        int retVal = -1;
        if (hHandle != null)
        {
            retVal = gi((CPDFMerge*)hHandle, strMergeDstPDFFile, strPassword);
        }

        return retVal;
    }

    // create new PDF with password and permission to be saved, and copy the permission of source PDF
    internal static unsafe int CreatePDFMerge3(void* hHandle, sbyte* strMergeDstPDFFile, sbyte* strUserPassword, sbyte* strOwnerPassword, int permission)
    {
        int retVal = -1;
        if (hHandle != null)
        {
            // This uses gj, not gi, and takes separate user and owner passwords plus an int
            // permission value.
            retVal = gj((CPDFMerge*)hHandle, strMergeDstPDFFile, strUserPassword, strOwnerPassword, permission);
        }

        return retVal;
    }

    // define merged PDF file 
    internal static unsafe int DefinePDFMergeFile(void* hHandle, sbyte* strMergeSrcPDFFile)
    {
        int retVal = -1;
        if (hHandle != null)
        {
            // This is equivalent to DefinePDFMergeFile2 with a null password.
            retVal = gk((CPDFMerge*)hHandle, strMergeSrcPDFFile, null);
        }

        return retVal;
    }

    // define merged PDF file 
    internal static unsafe int DefinePDFMergeFile2(void* hHandle, sbyte* strMergeSrcPDFFile, sbyte* strPassword)
    {
        int retVal = -1;
        if (hHandle != null)
        {
            retVal = gk((CPDFMerge*)hHandle, strMergeSrcPDFFile, strPassword);
        }

        return retVal;
    }

    // get the internal pdf page number
    internal static unsafe int GetInternalPdfPageNum(void* hHandle, sbyte* strMergeSrcPDFFile)
    {
        int retVal = -1;
        if (hHandle != null)
        {
            // The source file name is passed directly; no DefinePDFMergeFile call is made first
            // here.
            retVal = gl((CPDFMerge*)hHandle, strMergeSrcPDFFile);
        }

        return retVal;   
    }

    // create sheet and start place PDF content
    internal static unsafe int CreatePDFSheet(void* hHandle, float* fMediaBox, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool bSeparatedPage)
    {
        int retVal = -1;
        if (hHandle != null)
        {
            // fMediaBox must point to at least four floats. Elements 0 to 3 are read here, before
            // the call, and a null array pointer faults at this read. bSeparatedPage is marshalled
            // as one byte.
            retVal = gm((CPDFMerge*)hHandle, *(fMediaBox), *((fMediaBox + 1)), *((fMediaBox + 2)), *((fMediaBox + 3)), bSeparatedPage);
        }

        return retVal;
    }

    // Save state
    internal static unsafe int SaveState(void* hHandle)
    {
        int retVal = -1;
        if (hHandle != null)
        {
            // SaveState and RestoreState each forward to their own call (gn and go); no pairing is
            // enforced here.
            retVal = gn((CPDFMerge*)hHandle);
        }

        return retVal;
    }

    // restore state
    internal static unsafe int RestoreState(void* hHandle)
    {
        int retVal = -1;
        if (hHandle != null)
        {
            retVal = go((CPDFMerge*)hHandle);
        }

        return retVal;
    }

    // Concat transformation matrix
    internal static unsafe int ConcatCTM(void* hHandle, float a, float b, float c, float d, float e, float f)
    {
        int retVal = -1;
        if (hHandle != null)
        {
            // The six coefficients are forwarded in the order a to f.
            retVal = gp((CPDFMerge*)hHandle, a, b, c, d, e, f);
        }

        return retVal;
    }

    // Set the Device CMYK system
    internal static unsafe int SetFillColor(void* hHandle, float cyan, float magenta, float yellow, float black)
    {
        int retVal = -1;
        if (hHandle != null)
        {
            // The four floats go in cyan, magenta, yellow, black order. Fill and stroke colours
            // are set by separate calls (gq and gr).
            retVal = gq((CPDFMerge*)hHandle, cyan, magenta, yellow, black);
        }

        return retVal;
    }

    // Set the Device CMYK system
    internal static unsafe int SetStrokeColor(void* hHandle, float cyan, float magenta, float yellow, float black)
    {
        int retVal = -1;
        if (hHandle != null)
        {
            retVal = gr((CPDFMerge*)hHandle, cyan, magenta, yellow, black);
        }

        return retVal;   
    }

    // Set line width
    internal static unsafe int SetLineWidth(void* hHandle, float fValue)
    {
        int retVal = -1;
        if (hHandle != null)
        {
            // fValue is forwarded unchanged; no range check is made here.
            retVal = gs((CPDFMerge*)hHandle, fValue);
        }

        return retVal;    
    }

    // Draw line
    internal static unsafe int DrawLine(void* hHandle, float starX, float startY, float endX, float endY)
    {
        int retVal = -1;
        if (hHandle != null)
        {
            // The start and end coordinates are forwarded as given.
            retVal = gt((CPDFMerge*)hHandle, starX, startY, endX, endY);
        }

        return retVal;    
    }

    // Draw rect
    internal static unsafe int DrawRect(void* hHandle, float llx, float lly, float w, float h, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool bFill)
    {
        int retVal = -1;
        if (hHandle != null)
        {
            // The rectangle is given as a lower-left corner plus width and height, not as two
            // corners. bFill is marshalled as one byte.
            retVal = gu((CPDFMerge*)hHandle, llx, lly, w, h, bFill);
        }

        return retVal;
    }

    // Draw ellipse
    internal static unsafe int DrawEllipse(void* hHandle, float llx, float lly, float w, float h, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool bFill)
    {
        int retVal = -1;
        if (hHandle != null)
        {
            // DrawEllipse uses the same corner-plus-size box as DrawRect, with bFill chosen by the
            // caller.
            retVal = gv((CPDFMerge*)hHandle, llx, lly, w, h, bFill);
        }

        return retVal;
    }

    // Draw text contents
    internal static unsafe int DrawTxt(void* hHandle, sbyte* strFontFileName, sbyte* strContents, float fFontSize, float fPosX, float fPosY, float fWidth, float fHeight)
    {
        int retVal = -1;
        if (hHandle != null)
        {
            // The font file name and the text are forwarded as byte strings, together with size,
            // position and box size.
            retVal = gw((CPDFMerge*)hHandle, strFontFileName, strContents, fFontSize, fPosX, fPosY, fWidth, fHeight);
        }

        return retVal;
    }

    // Set cliook rectangle path 
    internal static unsafe int Rectclip(void* hHandle, float llx, float lly, float w, float h)
    {
        int retVal = -1;
        if (hHandle != null)
        {
            // The clip box uses the same lower-left-plus-size form as DrawRect.
            retVal = gx((CPDFMerge*)hHandle, llx, lly, w, h);
        }

        return retVal;
    }

    // Fill the contents
    internal static unsafe int Fill(void* hHandle)
    {
        int retVal = -1;
        if (hHandle != null)
        {
            retVal = gy((CPDFMerge*)hHandle);
        }

        return retVal;
    }

    // Stroke the contents
    internal static unsafe int Stroke(void* hHandle)
    {
        int retVal = -1;
        if (hHandle != null)
        {
            retVal = gz((CPDFMerge*)hHandle);
        }

        return retVal;
    }

    // Fill and Stroke the contents
    internal static unsafe int FillStroke(void* hHandle)
    {
        int retVal = -1;
        if (hHandle != null)
        {
            retVal = ha((CPDFMerge*)hHandle);
        }

        return retVal;
    }

    // new path to be draw
    internal static unsafe int NewPath(void* hHandle)
    {
        int retVal = -1;
        if (hHandle != null)
        {
            // NewPath, MoveTo, DrawLineTo and ClosePath each forward one step. Fill, Stroke or
            // FillStroke come after them, but the order is not checked here.
            retVal = hb((CPDFMerge*)hHandle);
        }

        return retVal;
    }

    // move to the position in the path
    internal static unsafe int MoveTo(void* hHandle, float x, float y)
    {
        int retVal = -1;
        if (hHandle != null)
        {
            retVal = hc((CPDFMerge*)hHandle, x, y);
        }

        return retVal;
    }

    // draw Line to the position
    internal static unsafe int DrawLineTo(void* hHandle, float x, float y)
    {
        int retVal = -1;
        if (hHandle != null)
        {
            retVal = hd((CPDFMerge*)hHandle, x, y);
        }

        return retVal;   
    }

    // close the path
    internal static unsafe int ClosePath(void* hHandle)
    {
        int retVal = -1;
        if (hHandle != null)
        {
            retVal = he((CPDFMerge*)hHandle);
        }

        return retVal;
    }

    // draw image mask
    internal static unsafe int ImageMask(void* hHandle, byte* pData, int len, int w, int h, float fWidth, float fHeight, float fAngle, float fCenterX, float fCenterY, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool bInline)
    {
        int retVal = -1;
        if (hHandle != null)
        {
            // pData and len are passed together. len should describe the buffer, because no length
            // check is made here. bInline is marshalled as one byte.
            retVal = hf((CPDFMerge*)hHandle, pData, len, w, h, fWidth, fHeight, fAngle, fCenterX, fCenterY, bInline);
        }

        return retVal;     
    }

    // Draw image mask.
    internal static unsafe int ImageMask2(void* hHandle, byte* pData, int len, int w, int h, float fWidth, float fHeight, float fAngle, float fCenterX, float fCenterY, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool bBlackIs1, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool bInline)
    {
        int retVal = -1;
        if (hHandle != null)
        {
            // This differs from ImageMask by the extra bBlackIs1 flag and by calling hg instead of
            // hf.
            retVal = hg((CPDFMerge*)hHandle, pData, len, w, h, fWidth, fHeight, fAngle, fCenterX, fCenterY, bBlackIs1, bInline);
        }

        return retVal;
    }

    // Set imposition page number
    internal static unsafe int SetImposePageNum(void* hHandle, int nImposePageNum)
    {
        int retVal = -1;
        if (hHandle != null)
        {
            // The number is forwarded unchanged and no range check is made.
            retVal = hh((CPDFMerge*)hHandle, nImposePageNum);
        }

        return retVal;
    }

    // Place pdf content
    internal static unsafe int PlacePDFPage(void* hHandle, sbyte* strPdfName, int nPageNum, float* fClipRect, float* fMatrix, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool bEreaseBk)
    {
        int retVal = -1;
        if (hHandle != null)
        {
            // This reads four floats from fClipRect, so it needs at least four elements. fMatrix
            // is passed on as a pointer without being read, and the password is null.
            retVal = hi((CPDFMerge*)hHandle, strPdfName, null, nPageNum, *(fClipRect), *((fClipRect + 1)), *((fClipRect + 2)), *((fClipRect + 3)), fMatrix, bEreaseBk);
        }

        return retVal;
    }

    // Place pdf content with password.
    internal static unsafe int PlacePDFPage2(void* hHandle, sbyte* strPdfName, sbyte* strPassword, int nPageNum, float* fClipRect, float* fMatrix, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool bEreaseBk)
    {
        int retVal = -1;
        if (hHandle != null)
        {
            // This is the same as PlacePDFPage except that strPassword is forwarded in place of
            // null.
            retVal = hi((CPDFMerge*)hHandle, strPdfName, strPassword, nPageNum, *(fClipRect), *((fClipRect + 1)), *((fClipRect + 2)), *((fClipRect + 3)), fMatrix, bEreaseBk);
        }

        return retVal;    
    }

    // place pdf content for overprint
    internal static unsafe int PlacePDFPageWithOverPrint(void* hHandle, sbyte* strPdfName, sbyte* strPassword, int nPageNum, float* fClipRect, float* fMatrix)
    {
        int retVal = -1;
        if (hHandle != null)
        {
            // This uses hj and takes no bEreaseBk flag. The four clip floats are read here as in
            // PlacePDFPage.
            retVal = hj((CPDFMerge*)hHandle, strPdfName, strPassword, nPageNum, *(fClipRect), *((fClipRect + 1)), *((fClipRect + 2)), *((fClipRect + 3)), fMatrix);
        }

        return retVal;
    }

    // Blank page.
    internal static unsafe int PlaceBlankRect(void* hHandle, float* fBlankRect, float fRotate)
    {
        int retVal = -1;
        if (hHandle != null)
        {
            // This reads four floats from fBlankRect and forwards fRotate unchanged.
            retVal = hk((CPDFMerge*)hHandle, *(fBlankRect), *((fBlankRect + 1)), *((fBlankRect + 2)), *((fBlankRect + 3)), fRotate);
        }

        return retVal;
    }

    // close sheet.
    internal static unsafe int CloseSheet(void* hHandle)
    {
        int retVal = -1;
        if (hHandle != null)
        {
            retVal = hl((CPDFMerge*)hHandle);
        }

        return retVal;
    }

    // Add some specified xmp meta data into output pdf.
    internal static unsafe int AddPDFMergeXmlMetaData(void* hHandle, sbyte* strkey, sbyte* strValue)
    {
        int retVal = -1;
        if (hHandle != null)
        {
            // The key and value strings are forwarded as given.
            retVal = hm((CPDFMerge*)hHandle, strkey, strValue);
        }

        return retVal;
    }

    // Add some xmp with file format meta data into output pdf.
    internal static unsafe int AddPDFMergeXmlMetaDataFromFile(void* hHandle, sbyte* strkey, sbyte* strXmlFile)
    {
        int retVal = -1;
        if (hHandle != null)
        {
            // The XML content comes from the file named by strXmlFile, not from a string.
            retVal = hn((CPDFMerge*)hHandle, strkey, strXmlFile);
        }

        return retVal;
    }

    // Close CPDFMerge instance
    internal static unsafe int ClosePDFMerge(void* hHandle, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool bKeepCache)
    {
        int retVal = -1;
        if (hHandle != null)
        {
            // Closing does not free the instance; FreePDFMergeInstance must still be called.
            retVal = ho((CPDFMerge*)hHandle, bKeepCache);
        }

        return retVal;
    }

    // free CPDFMerge instance.
    internal static unsafe int FreePDFMergeInstance(void* hHandle)
    {
        if (hHandle != null)
        {
            // The handle's first four bytes are read as a pointer to a PDFMergeWrapper. 0 there
            // means there is no inner object to release.
            uint memHandle = (uint)(*(int*)hHandle);
            if (memHandle != 0)
            {
                PDFMergeWrapper* temp = (PDFMergeWrapper*)memHandle;
                // The inner object is released and deleted, and the field zeroed, before the outer
                // block is deleted. The pointer cannot be read once the outer block is gone.
                gg(temp);
                delete((void*)temp);
                *(int*)hHandle = 0;
            }

            // The outer block is deleted even when the inner pointer was 0. This method always
            // returns 0, whether or not the handle is null.
            delete(hHandle);
        }

        return 0;
    }

    // Place pdf content
    internal static unsafe int PlacePDFPageWithNum(void* hHandle, sbyte* strPdfName, int nPageNum, float* fClipRect, float* fMatrix, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool bEreaseBk, int nNum2Print, NumInfo* pNumInfo)
    {
        int retVal = -1;
        if (hHandle != null)
        {
            // This reads four clip floats and forwards nNum2Print and pNumInfo unchanged to hp,
            // with a null password.
            retVal = hp((CPDFMerge*)hHandle, strPdfName, null, nPageNum, *(fClipRect), *((fClipRect + 1)), *((fClipRect + 2)), *((fClipRect + 3)), fMatrix, bEreaseBk, nNum2Print, pNumInfo);         
        }

        return retVal;
    }

    // Place pdf content with password.
    internal static unsafe int PlacePDFPageWithNum2(void* hHandle, sbyte* strPdfName, sbyte* strPassword, int nPageNum, float* fClipRect, float* fMatrix, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool bEreaseBk, int nNum2Print, NumInfo* pNumInfo)
    {
        int retVal = -1;
        if (hHandle != null)
        {
            // This is the same as PlacePDFPageWithNum except that strPassword is forwarded.
            retVal = hp((CPDFMerge*)hHandle, strPdfName, strPassword, nPageNum, *(fClipRect), *((fClipRect + 1)), *((fClipRect + 2)), *((fClipRect + 3)), fMatrix, bEreaseBk, nNum2Print, pNumInfo);         
        }

        return retVal;
    }

    // Create CSepImageMerge instance
    internal static unsafe void* CreateSepImageMergeInstance()
    {
        void* result = null;
        // This requests 4 bytes, the same size as a CPDFMerge, and follows the same rule of
        // deleting the block only if kg throws.
        CSepImageMerge* pTemp = (CSepImageMerge*)@new(0x4);

        bool __nativeCleanupStarted = false;

        try
        {
            if (pTemp != null)
            {
                result = kg(pTemp);
            }
            else
            {
                result = null;
            }

            __nativeCleanupStarted = true;
        }
        finally
        {
            if (!__nativeCleanupStarted) { delete((void*)pTemp); }
        }

        return result;
    }

    // Open the specified image file to be saved
    internal static unsafe int CreateSepImageMerge(void* hHandle, sbyte* strMergeDstPDFFile)
    {
        int retVal = -1;
        if (hHandle != null)
        {
            // This is equivalent to CreateSepImageMerge2 with a null password.
            retVal = kh((CSepImageMerge*)hHandle, strMergeDstPDFFile, null);
        }

        return retVal;    
    }

    // Create new image file with passowrd to be saved
    internal static unsafe int CreateSepImageMerge2(void* hHandle, sbyte* strMergeDstPDFFile, sbyte* strPassword)
    {
        int retVal = -1;
        if (hHandle != null)
        {
            retVal = kh((CSepImageMerge*)hHandle, strMergeDstPDFFile, strPassword);
        }

        return retVal;
    }

    // Create new sep PDF page.
    internal static unsafe int CreatePage(void* hHandle, sbyte* strPageViewLabel)
    {
        int retVal = -1;
        if (hHandle != null)
        {
            // strPageViewLabel is forwarded as the label for the new page.
            retVal = ki((CSepImageMerge*)hHandle, strPageViewLabel);
        }

        return retVal;
    }

    // define the separation image file 
    internal static unsafe int DefineSepImageFile(void* hHandle, sbyte* strSepImageFile, sbyte* strSepName, float fAlterC, float fAlterM, float fAlterY, float fAlterK)
    {
        int retVal = -1;
        if (hHandle != null)
        {
            // The four alternate values are forwarded in C, M, Y, K order along with the image
            // file and separation name.
            retVal = kj((CSepImageMerge*)hHandle, strSepImageFile, strSepName, fAlterC, fAlterM, fAlterY, fAlterK);
        }

        return retVal;
    }

    // place sep image file.
    internal static unsafe int Place(void* hHandle)
    {
        int retVal = -1;
        if (hHandle != null)
        {
            retVal = kk((CSepImageMerge*)hHandle);
        }

        return retVal;
    }

    // close sep page.
    internal static unsafe int ClosePage(void* hHandle)
    {
        int retVal = -1;
        if (hHandle != null)
        {
            retVal = kl((CSepImageMerge*)hHandle);
        }

        return retVal;
    }

    // close the specified sep image file.
    internal static unsafe int CloseSepImageMerge(void* hHandle)
    {
        int retVal = -1;
        if (hHandle != null)
        {
            // Closing does not free the instance; FreeSepImageMergeInstance must still be called.
            retVal = km((CSepImageMerge*)hHandle);
        }

        return retVal;  
    }

    // free CSepImageMerge instance.
    internal static unsafe int FreeSepImageMergeInstance(void* hHandle)
    {
        if (hHandle != null)
        {
            // This uses the same two-level release as FreePDFMergeInstance: the first four bytes
            // are read as a SepImageMergeWrapper pointer, which is released through kf.
            uint memHandle = (uint)(*(int*)hHandle);
            if (memHandle != 0)
            {
                SepImageMergeWrapper* temp = (SepImageMergeWrapper*)memHandle;
                kf(temp);
                delete((void*)temp);
                *(int*)hHandle = 0;
            }

            // This always returns 0, and the outer block is deleted even when the inner pointer
            // was 0.
            delete(hHandle);
        }

        return 0;   
    }

    // Define pdf form Xobject
    internal static unsafe int DefineOverLay(void* hHandle, sbyte* strMapName, float fWidth, float fHeight)
    {
        // Unlike the earlier CPDFMerge wrappers, the overlay wrappers return 0 for a null handle,
        // so -1 cannot be used to spot a missing handle here.
        int retVal = 0;
        if (hHandle != null)
        {
            retVal = hq((CPDFMerge*)hHandle, strMapName, fWidth, fHeight);
        }

        return retVal;               
    }

    // Select pdf form xobject
    internal static unsafe int SelectOverLay(void* hHandle, sbyte* strMapName)
    {
        int retVal = 0;
        if (hHandle != null)
        {
            // The map name chooses which defined overlay to select.
            retVal = hs((CPDFMerge*)hHandle, strMapName);
        }

        return retVal;
    }

    // Unselect pdf form xobject.
    internal static unsafe int UnSelectOverLay(void* hHandle)
    {
        int retVal = 0;
        if (hHandle != null)
        {
            retVal = ht((CPDFMerge*)hHandle);
        }

        return retVal;
    }

    // Output pdf form xobject.
    internal static unsafe int OutputOverLay(void* hHandle, sbyte* strMapName, float fWidth, float fHeight, float fAngle, float fCenterX, float fCenterY)
    {
        int retVal = 0;
        if (hHandle != null)
        {
            // The named overlay is output with its size, angle and centre forwarded as given.
            retVal = hu((CPDFMerge*)hHandle, strMapName, fWidth, fHeight, fAngle, fCenterX, fCenterY);
        }

        return retVal;
    }

    internal static void RaiseOutOfMemory()
    {
        // A fixed code is passed to kd.
        kd(-2147024882);
    }

    internal static unsafe void EnsureStringBuffer(ATL.ap* a, int nLength)
    {
        int nNewLength;
        // The pointer stored in *a addresses the character data, and the CStringData header sits
        // directly before it. Stepping back one header reaches nDataLength, nRefs and
        // nAllocLength.
        ATL.CStringData* pOldData = ((ATL.CStringData*)*(int*)a) - 1;
        int nGrowBy;
        int nDataLength = pOldData->nDataLength;

        if (nDataLength > nLength)
        {
            // The requested length is raised to the current data length, so the buffer is never
            // sized below the existing content.
            nLength = nDataLength;
        }

        if (pOldData->nRefs > 1)
        {
            // When the data is shared (nRefs above 1), jz handles the request with the adjusted
            // length and the growth rule below is skipped.
            jz(a, nLength);
        }
        else
        {
            int nOldAllocLength = pOldData->nAllocLength;

            if (nOldAllocLength < nLength)
            {
                // The new capacity grows by 1024 above 1024 and doubles at or below it, but never
                // less than nLength. For example, alloc 100 and need 150 gives 200; alloc 2000 and
                // need 2100 gives 3024; alloc 10 and need 50 gives 50. When the capacity already
                // suffices, nothing happens.
                nGrowBy = nOldAllocLength;

                if (nGrowBy > 1024)
                {
                    nGrowBy = nGrowBy + 1024;
                }
                else
                {
                    nGrowBy = nGrowBy * 2;
                }

                if (nGrowBy < nLength)
                {
                    nGrowBy = nLength;
                }

                ka(a, nGrowBy);
            }
        }
    }

    internal static unsafe void RegisterModuleExit()
    {
        // The address of kp is handed to _atexit_m for later invocation.
        _atexit_m(&kp);
    }
}
