/*
 * Declares a COM event interface with two callbacks, and two delegate types whose parameters match
 * those callbacks one for one.
 */
namespace NordeRix {
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    
    
    /// <summary>
    /// Calls arrive late-bound through IDispatch::Invoke, so each method's DispId, not its
    /// declaration order, decides which method runs.
    /// </summary>
    [InterfaceTypeAttribute(ComInterfaceType.InterfaceIsIDispatch)]
    [GuidAttribute("9FF3A121-0E3D-4C35-A776-C9C766FB14BE")]
    [ComImportAttribute()]
    [TypeLibTypeAttribute(TypeLibTypeFlags.FDispatchable)]
    public interface _DSBXPCEvents {
        
        [DispIdAttribute(1)]
        [MethodImplAttribute(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        void OnReceiveEvent(int M_No, int evType, int evData);

        /// <summary>
        /// The event text arrives as a COM BSTR and is marshalled into a managed string.
        /// </summary>
        [DispIdAttribute(2)]
        [MethodImplAttribute(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        void OnReceiveEventXML([MarshalAs(UnmanagedType.BStr)] string lpszEventXML);
    }

    [ComVisibleAttribute(false)]
    public delegate void _DSBXPCEvents_OnReceiveEventEventHandler(
                    int M_No, 
                    int evType, 
                    int evData);
    
    [ComVisibleAttribute(false)]
    public delegate void _DSBXPCEvents_OnReceiveEventXMLEventHandler(
                    [MarshalAs(UnmanagedType.BStr)] string lpszEventXML);
}
