/*
 * Declares COM interface shapes that the runtime binds to native objects by GUID: a host that
 * takes and returns objects keyed by string names, a callback interface through which objects are
 * given or lose that host, a small run-control interface, and two views of one stream interface.
 * Methods marked PreserveSig hand back the raw HRESULT as Int32. All others have a failing HRESULT
 * turned into an exception by the runtime, and their return value comes from the native out
 * parameter.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices.ComTypes;

namespace Beldevo.Interop
{
	/// <summary>
	/// Because the interface derives from IUnknown, the vtable follows declaration order: the
	/// HostID getter comes first, then ForceExit.
	/// </summary>
	[ComImport]
	[Guid( "B6999B17-5F2E-42A1-B25A-D2ED2909652C" )]
	[InterfaceType( ComInterfaceType.InterfaceIsIUnknown )]
	public interface IComHostRun
	{
		[DispId( 1 )]
		UInt32 HostID { get; }

		[MethodImpl( MethodImplOptions.PreserveSig )]
		Int32 ForceExit( UInt32 exitCode );
	}

	/// <summary>
	/// With no InterfaceType attribute, the interface is treated as dual, so its slots come after
	/// the IDispatch methods, in declaration order.
	/// </summary>
	[ComImport]
	[Guid( "8B4D77E6-3383-4FB8-85DE-D50912FE3FE9" )]
	[TypeLibType( 4288 )]
	public interface IComHost
	{
		[DispId( 1 )]
		[return: MarshalAs( UnmanagedType.IUnknown )]
		Object Find( String name );

		[DispId( 2 )]
		void Adopt( String name, [MarshalAs( UnmanagedType.IUnknown )] Object newVal );

		[DispId( 3 )]
		UInt32 Exist( String name );

		[DispId( 10 )]
		[return: MarshalAs( UnmanagedType.IUnknown )]
		Object CreateCOM( Guid clsID, UInt32 context );

		/// <summary>
		/// The Adopt variants take a name in addition to the arguments of the matching Create
		/// variants.
		/// </summary>
		[DispId( 11 )]
		[return: MarshalAs( UnmanagedType.IUnknown )]
		Object AdoptCOM( String name, Guid clsID, UInt32 context );

		[DispId( 12 )]
		[return: MarshalAs( UnmanagedType.IUnknown )]
		Object CreateProg( String progID, UInt32 context );

		[DispId( 13 )]
		[return: MarshalAs( UnmanagedType.IUnknown )]
		Object AdoptProg( String name, String progID, UInt32 context );

		[DispId( 20 )]
		void Shutdown();

		[DispId( 21 )]
		void Probe();
	}

	/// <summary>
	/// This is the counterpart of IComHost: Host returns one, and HostBy receives one.
	/// </summary>
	[ComImport]
	[Guid( "0AEE0337-B0AA-47E7-82CD-305F1AFCFDF7" )]
	[TypeLibType( 4288 )]
	public interface IHostAware
	{
		[DispId( 1 )]
		IComHost Host { get; }

		[DispId( 2 )]
		void HostBy( IComHost Host );

		[DispId( 3 )]
		void Rejected();

		[DispId( 4 )]
		void HostClosed();
	}
    
	/// <summary>
	/// Declared in this namespace, so an unqualified IStream here resolves to this type rather than
	/// the imported ComTypes IStream.
	/// </summary>
	[ComImport]
	[Guid( "0000000c-0000-0000-C000-000000000046" )]
	[InterfaceType( ComInterfaceType.InterfaceIsIUnknown )]
	public interface IStream
	{
		/// <summary>
		/// The caller supplies an array of at least cb bytes, and cbRead reports how many bytes
		/// were actually filled.
		/// </summary>
		[MethodImpl( MethodImplOptions.PreserveSig )]
		Int32 Read( [MarshalAs( UnmanagedType.LPArray ), Out] Byte[] pv, UInt32 cb, out UInt32 cbRead );

		[MethodImpl( MethodImplOptions.PreserveSig )]
		Int32 Write( [MarshalAs( UnmanagedType.LPArray ), In] Byte[] pv, UInt32 cb, out UInt32 cbWritten );

		/// <summary>
		/// dwOrigin is the standard seek origin: 0 for the start, 1 for the current position, 2 for
		/// the end.
		/// </summary>
		[MethodImpl( MethodImplOptions.PreserveSig )]
		Int32 Seek( Int64 dlibMove, UInt32 dwOrigin, out UInt64 libNewPosition );

		[MethodImpl( MethodImplOptions.PreserveSig )]
		Int32 SetSize( UInt64 libNewSize );

		[MethodImpl( MethodImplOptions.PreserveSig )]
		Int32 CopyTo( IStream pstm, UInt64 cb, out UInt64 cbRead, out UInt64 cbWritten );

		[MethodImpl( MethodImplOptions.PreserveSig )]
		Int32 Commit( UInt32 grfCommitFlags );

		[MethodImpl( MethodImplOptions.PreserveSig )]
		Int32 Revert();

		[MethodImpl( MethodImplOptions.PreserveSig )]
		Int32 LockRegion( UInt64 libOffset, UInt64 cb, UInt32 dwLockType );

		[MethodImpl( MethodImplOptions.PreserveSig )]
		Int32 UnlockRegion( UInt64 libOffset, UInt64 cb, UInt32 dwLockType );

		[MethodImpl( MethodImplOptions.PreserveSig )]
		Int32 Stat( out System.Runtime.InteropServices.ComTypes.STATSTG pstatstg, UInt32 grfStatFlag );

		[MethodImpl( MethodImplOptions.PreserveSig )]
		Int32 Clone( out IStream ppstm );
	}

    /// <summary>
    /// Shares IStream's GUID, so both are views of the same native interface; Read and Write take
    /// raw pointers, so no array is marshaled, and the caller must keep the buffer fixed.
    /// </summary>
    [ComImport]
	[Guid( "0000000c-0000-0000-C000-000000000046" )]
	[InterfaceType( ComInterfaceType.InterfaceIsIUnknown )]
	public interface IStreamUnsafe
	{
		[MethodImpl( MethodImplOptions.PreserveSig )]
		unsafe Int32 Read( [Out] void* pv, UInt32 cb, out UInt32 cbRead );

		[MethodImpl( MethodImplOptions.PreserveSig )]
		unsafe Int32 Write( [In] void* pv, UInt32 cb, out UInt32 cbWritten );

		[MethodImpl( MethodImplOptions.PreserveSig )]
		Int32 Seek( Int64 dlibMove, UInt32 dwOrigin, out UInt64 libNewPosition );

		[MethodImpl( MethodImplOptions.PreserveSig )]
		Int32 SetSize( UInt64 libNewSize );

		/// <summary>
		/// The destination is typed as the array-based IStream view.
		/// </summary>
		[MethodImpl( MethodImplOptions.PreserveSig )]
		Int32 CopyTo( IStream pstm, UInt64 cb, out UInt64 cbRead, out UInt64 cbWritten );

		[MethodImpl( MethodImplOptions.PreserveSig )]
		Int32 Commit( UInt32 grfCommitFlags );

		[MethodImpl( MethodImplOptions.PreserveSig )]
		Int32 Revert();

		[MethodImpl( MethodImplOptions.PreserveSig )]
		Int32 LockRegion( UInt64 libOffset, UInt64 cb, UInt32 dwLockType );

		[MethodImpl( MethodImplOptions.PreserveSig )]
		Int32 UnlockRegion( UInt64 libOffset, UInt64 cb, UInt32 dwLockType );

		[MethodImpl( MethodImplOptions.PreserveSig )]
		Int32 Stat( out System.Runtime.InteropServices.ComTypes.STATSTG pstatstg, UInt32 grfStatFlag );

		[MethodImpl( MethodImplOptions.PreserveSig )]
		Int32 Clone( out IStreamUnsafe ppstm );
	}
}
