/*
 * Declares the two COM interfaces used to create a Windows shortcut through the Windows Script
 * Host shell object. WshShell.CreateShortcut returns an IDispatch object, typed as object here,
 * which a caller casts to IWshShortcut to set the target, arguments and description before calling
 * Save. Each interface is bound to its COM type by its Guid, and TypeIdentifier lets the runtime
 * treat it as equal to other declarations with the same Guid. Calls go through the vtable in
 * declaration order, and methods whose names start with _VtblGap reserve slots for members that
 * are not declared. Removing or reordering any member shifts every later slot.
 */
namespace IWshRuntimeLibrary
{
    using System.ComponentModel;
    using System.Diagnostics.CodeAnalysis;
    using System.Reflection;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    using System.Security;
    
    
    #pragma warning disable 1591

    /// <summary>
    /// WshShell
    /// </summary>
    [System.Runtime.InteropServices.TypeIdentifierAttribute()]
    [System.Runtime.InteropServices.GuidAttribute("41904400-BE18-11D3-A28B-00104BD35090")]
    [System.Runtime.InteropServices.ComImportAttribute()]
    [System.Runtime.InteropServices.CoClassAttribute(typeof(object))]
    public interface WshShell
    {
        // The vtable slots of SpecialFolders, Environment, Run and Popup, which are not called.
        void _VtblGap1_4();

        /// <summary>
        /// CreateShortcut Method
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(1002)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.IDispatch)]
        object CreateShortcut([System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string PathLink);
    }

    /// <summary>
    /// IWshShortcut
    /// </summary>
    [System.Reflection.DefaultMember("FullName")]
    [System.Runtime.InteropServices.TypeIdentifierAttribute()]
    [System.Runtime.InteropServices.GuidAttribute("F935DC23-1CF0-11D0-ADB9-00C04FD58A0B")]
    [System.Runtime.InteropServices.ComImportAttribute()]
    public interface IWshShortcut
    {
        
        /// <summary>
        /// FullName Property
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(0)]
        string FullName
        {
            // FullName is read-only and, through DefaultMember and DispId 0, it is also the
            // default member; the returned BSTR becomes a managed string.
            [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)]
            [System.Runtime.InteropServices.DispIdAttribute(0)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
        }
        
        /// <summary>
        /// Arguments Property
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(1000)]
        string Arguments
        {
            // The getter and the setter each take their own vtable slot, getter first, so the
            // property counts as two slots.
            [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)]
            [System.Runtime.InteropServices.DispIdAttribute(1000)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            // The value is passed in only and marshalled as a BSTR; a null string becomes a null
            // BSTR.
            [param: System.Runtime.InteropServices.InAttribute()]
            [param: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)]
            [System.Runtime.InteropServices.DispIdAttribute(1000)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            set;
        }
        
        /// <summary>
        /// Description Property
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(1001)]
        string Description
        {
            // DispIds are used only when the object is reached through IDispatch late binding;
            // direct calls go by slot position.
            [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)]
            [System.Runtime.InteropServices.DispIdAttribute(1001)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            // InternalCall means the runtime supplies the body and forwards the call to the COM
            // object.
            [param: System.Runtime.InteropServices.InAttribute()]
            [param: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)]
            [System.Runtime.InteropServices.DispIdAttribute(1001)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            set;
        }
        
        // The vtable slots of Hotkey, IconLocation and RelativePath, which are not called.
        void _VtblGap1_5();

        /// <summary>
        /// TargetPath Property
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(1005)]
        string TargetPath
        {
            // Setting this property, like the others here, changes only the shortcut in memory
            // until Save is called.
            [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)]
            [System.Runtime.InteropServices.DispIdAttribute(1005)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            // This slot comes right after the five reserved above, so the gap size must match the
            // members it skips.
            [param: System.Runtime.InteropServices.InAttribute()]
            [param: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)]
            [System.Runtime.InteropServices.DispIdAttribute(1005)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            set;
        }
        
        // The vtable slots of WindowStyle, which are not called.
        void _VtblGap2_2();

        /// <summary>
        /// WorkingDirectory Property
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(1007)]
        string WorkingDirectory
        {
            // Interop copies the returned BSTR into a managed string and then frees it.
            [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)]
            [System.Runtime.InteropServices.DispIdAttribute(1007)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            get;
            // The setter stays after the getter to keep the get-then-set slot order of the COM
            // interface.
            [param: System.Runtime.InteropServices.InAttribute()]
            [param: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)]
            [System.Runtime.InteropServices.DispIdAttribute(1007)]
            [MethodImpl(MethodImplOptions.InternalCall)]
            set;
        }
        
        // The vtable slots of Load, which are not called.
        void _VtblGap3_1();

        /// <summary>
        /// Save Method
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(2001)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Save();
    }
    #pragma warning restore 1591
}
