/*
 * Exposes a COM collection, bound by its GUID, whose count and three lookups return items as
 * IDispatch objects: by short index, by VARIANT key or by programmatic name string.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Echelon.LNS.Interop
{
    [ComImport]
    [Guid("C6375482-2F14-11CF-B5F7-101015C10000")]
    public interface ILcaNetworkVariables
    {
        [DispId(1)]
        int Count { [MethodImpl(MethodImplOptions.InternalCall), DispId(1)] get; }

        [MethodImpl(MethodImplOptions.InternalCall), DispId(5)]
        [return: MarshalAs(UnmanagedType.IDispatch)]
        object ItemByIndex([In] short Index);

        /// <summary>
        /// DispId 0 makes this the COM default member, and the key is marshalled as a VARIANT, so
        /// any boxed value is passed through.
        /// </summary>
        [DispId(0)]
        [IndexerName("_Item")]
        object this[[MarshalAs(UnmanagedType.Struct), In] object Index] { [return: MarshalAs(UnmanagedType.IDispatch)] [MethodImpl(MethodImplOptions.InternalCall), DispId(0)] get; }

        [MethodImpl(MethodImplOptions.InternalCall), DispId(6)]
        [return: MarshalAs(UnmanagedType.IDispatch)]
        object ItemByProgrammaticName([In, MarshalAs(UnmanagedType.BStr)] string szProgrammaticName);
    }
}
