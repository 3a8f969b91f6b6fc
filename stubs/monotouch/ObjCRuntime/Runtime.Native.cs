// Stand-in for the native side of the Objective-C runtime: libobjcstub.so's exports call these managed functions.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Runtime.Loader;

namespace MonoTouch.ObjCRuntime
{
	public static unsafe partial class Runtime
	{
		/// <summary>
		/// Only 256 implementation pointers exist for each return kind (pointer-sized and SizeF),
		/// and SlotFor throws once they are used up. The Objective-C runtime instead gives every
		/// method its own IMP with its own signature.
		/// </summary>
		const int SlotCount = 256;
		static readonly string [] nativeLibraries = {
			"/usr/lib/libobjc.dylib",
			"/System/Library/Frameworks/CoreGraphics.framework/CoreGraphics",
			"/System/Library/Frameworks/UIKit.framework/UIKit",
			"/System/Library/PrivateFrameworks/SockPuppetGizmo.framework/SockPuppetGizmo",
		};

		static IntPtr stubLibrary;
		static delegate* unmanaged<int, int, IntPtr> slotAddress;
		static MethodInfo [] intSlots = new MethodInfo [SlotCount];
		static MethodInfo [] sizeSlots = new MethodInfo [SlotCount];
		static Dictionary<MethodInfo, IntPtr> memberSlots = new Dictionary<MethodInfo, IntPtr> ();
		static Dictionary<IntPtr, MethodInfo> slotMembers = new Dictionary<IntPtr, MethodInfo> ();

#pragma warning disable CA2255
		[ModuleInitializer]
#pragma warning restore CA2255
		internal static void Initialize ()
		{
			var dir = Path.GetDirectoryName (typeof (Runtime).Assembly.Location);
			stubLibrary = NativeLibrary.Load (Path.Combine (string.IsNullOrEmpty (dir) ? AppContext.BaseDirectory : dir, "libobjcstub.so"));
			AssemblyLoadContext.Default.ResolvingUnmanagedDll += ResolveNativeLibrary;

			var register = (delegate* unmanaged<int, IntPtr, void>) NativeLibrary.GetExport (stubLibrary, "objcstub_register");
			slotAddress = (delegate* unmanaged<int, int, IntPtr>) NativeLibrary.GetExport (stubLibrary, "objcstub_slot");
			register (0, (IntPtr) (delegate* unmanaged<IntPtr, IntPtr, IntPtr>) &ClassGetInstanceMethod);
			register (1, (IntPtr) (delegate* unmanaged<IntPtr, IntPtr, IntPtr>) &ClassGetClassMethod);
			register (2, (IntPtr) (delegate* unmanaged<IntPtr, IntPtr>) &MethodGetImplementation);
			register (3, (IntPtr) (delegate* unmanaged<IntPtr, IntPtr, IntPtr>) &MethodSetImplementation);
			register (4, (IntPtr) (delegate* unmanaged<IntPtr, IntPtr, IntPtr, int, void>) &ObjcSetAssociatedObject);
			register (5, (IntPtr) (delegate* unmanaged<IntPtr, IntPtr, IntPtr>) &ObjcGetAssociatedObject);
			register (6, (IntPtr) (delegate* unmanaged<IntPtr>) &CreateScreenImage);
			register (7, (IntPtr) (delegate* unmanaged<IntPtr, IntPtr, IntPtr, IntPtr, IntPtr, long, IntPtr>) &GenerateViewHierarchyFromPlist);
			register (8, (IntPtr) (delegate* unmanaged<int, IntPtr, IntPtr, IntPtr, IntPtr, IntPtr, IntPtr, IntPtr>) &DispatchIntSlot);
			register (9, (IntPtr) (delegate* unmanaged<int, IntPtr, IntPtr, SizeF>) &DispatchSizeSlot);
		}

		static IntPtr ResolveNativeLibrary (Assembly assembly, string name)
		{
			return Array.IndexOf (nativeLibraries, name) >= 0 ? stubLibrary : IntPtr.Zero;
		}

		// A native pointer that calls the member (without virtual dispatch): one slot per member, given out once.
		internal static IntPtr SlotFor (MethodInfo member)
		{
			lock (Lock) {
				IntPtr imp;
				if (memberSlots.TryGetValue (member, out imp))
					return imp;
				bool size = member.ReturnType == typeof (SizeF);
				var slots = size ? sizeSlots : intSlots;
				int index = Array.IndexOf (slots, null);
				if (index < 0)
					throw new InvalidOperationException ("The runtime stand-in has no implementation slot left");
				slots [index] = member;
				imp = slotAddress (size ? 1 : 0, index);
				memberSlots [member] = imp;
				slotMembers [imp] = member;
				return imp;
			}
		}

		internal static MethodInfo SlotMember (IntPtr imp)
		{
			lock (Lock) {
				MethodInfo member;
				slotMembers.TryGetValue (imp, out member);
				return member;
			}
		}

		[UnmanagedCallersOnly]
		static IntPtr DispatchIntSlot (int slot, IntPtr id, IntPtr sel, IntPtr a1, IntPtr a2, IntPtr a3, IntPtr a4)
		{
			try {
				// Every slot call carries exactly four pointer-sized arguments, so a member with
				// more parameters makes Invoke throw and the call answers zero. A real IMP takes
				// the method's own argument list.
				var args = new object [] { a1, a2, a3, a4 };
				return NativeMethod.ToIntPtr (NativeMethod.Invoke (intSlots [slot], id, sel, args));
			} catch (Exception e) {
				SetPendingException (e);
				return IntPtr.Zero;
			}
		}

		[UnmanagedCallersOnly]
		static SizeF DispatchSizeSlot (int slot, IntPtr id, IntPtr sel)
		{
			try {
				return NativeMethod.ToSizeF (NativeMethod.Invoke (sizeSlots [slot], id, sel, new object [0]));
			} catch (Exception e) {
				SetPendingException (e);
				return SizeF.Empty;
			}
		}

		[UnmanagedCallersOnly]
		static IntPtr ClassGetInstanceMethod (IntPtr cls, IntPtr sel)
		{
			var nc = NativeClass.ForHandle (cls);
			var method = nc == null ? null : nc.FindInstanceMethod (sel);
			return method == null ? IntPtr.Zero : method.Handle;
		}

		[UnmanagedCallersOnly]
		static IntPtr ClassGetClassMethod (IntPtr cls, IntPtr sel)
		{
			var nc = NativeClass.ForHandle (cls);
			var method = nc == null ? null : nc.FindClassMethod (sel);
			return method == null ? IntPtr.Zero : method.Handle;
		}

		[UnmanagedCallersOnly]
		static IntPtr MethodGetImplementation (IntPtr method)
		{
			var m = NativeMethod.ForHandle (method);
			return m == null ? IntPtr.Zero : m.GetImplementation ();
		}

		[UnmanagedCallersOnly]
		static IntPtr MethodSetImplementation (IntPtr method, IntPtr imp)
		{
			var m = NativeMethod.ForHandle (method);
			return m == null ? IntPtr.Zero : m.SetImplementation (imp);
		}

		[UnmanagedCallersOnly]
		static void ObjcSetAssociatedObject (IntPtr obj, IntPtr key, IntPtr value, int policy)
		{
			// The policy argument is dropped, unlike objc_setAssociatedObject, which follows it. A
			// value bound to a live object is always held strongly, and any other handle clears
			// the key.
			SetAssociatedObject (obj, key, value);
		}

		[UnmanagedCallersOnly]
		static IntPtr ObjcGetAssociatedObject (IntPtr obj, IntPtr key)
		{
			return GetAssociatedObject (obj, key);
		}

		// _UICreateScreenUIImage: there is no screen image (zero).
		[UnmanagedCallersOnly]
		static IntPtr CreateScreenImage ()
		{
			return IntPtr.Zero;
		}

		[UnmanagedCallersOnly]
		static IntPtr GenerateViewHierarchyFromPlist (IntPtr plist, IntPtr fileName, IntPtr unknown1, IntPtr rootId, IntPtr unknown2, long variant)
		{
			try {
				var handler = SPGenerateViewHierarchyFromPlistHandler;
				if (handler == null)
					throw new InvalidOperationException ("No watch host: Runtime.SPGenerateViewHierarchyFromPlistHandler is not set");
				return handler (plist, fileName, unknown1, rootId, unknown2, variant);
			} catch (Exception e) {
				Console.Error.WriteLine (e);
				return IntPtr.Zero;
			}
		}
	}
}
