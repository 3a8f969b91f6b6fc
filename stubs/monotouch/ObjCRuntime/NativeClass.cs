// Stand-in for the Objective-C runtime's classes: one class per NSObject-derived type, with method tables from [Export] members.
using System;
using System.Collections.Generic;
using System.Reflection;
using MonoTouch.Foundation;

namespace MonoTouch.ObjCRuntime
{
	internal class NativeClass
	{
		static Dictionary<Type, NativeClass> byType = new Dictionary<Type, NativeClass> ();
		static Dictionary<IntPtr, NativeClass> byHandle = new Dictionary<IntPtr, NativeClass> ();
		static Dictionary<string, NativeClass> byName = new Dictionary<string, NativeClass> ();
		static Dictionary<string, Type> registeredTypes = new Dictionary<string, Type> ();
		static HashSet<Assembly> scanned = new HashSet<Assembly> ();

		public readonly IntPtr Handle;
		public readonly string Name;
		public readonly Type Type;
		public readonly NativeClass Super;
		Dictionary<IntPtr, NativeMethod> instanceMethods;
		Dictionary<IntPtr, NativeMethod> classMethods;

		NativeClass (Type type, NativeClass super)
		{
			Type = type;
			Super = super;
			Name = RegisteredName (type);
			Handle = Runtime.NewHandle ();
		}

		public static string RegisteredName (Type type)
		{
			var attrs = type.GetCustomAttributes (typeof (RegisterAttribute), false);
			if (attrs.Length > 0 && ((RegisterAttribute) attrs [0]).Name != null)
				return ((RegisterAttribute) attrs [0]).Name;
			return type.Name;
		}

		// A type has a class when it derives from NSObject; any other type has none.
		public static NativeClass ForType (Type type)
		{
			if (type == null || type.ContainsGenericParameters || !typeof (NSObject).IsAssignableFrom (type))
				return null;
			lock (Runtime.Lock) {
				NativeClass cls;
				if (byType.TryGetValue (type, out cls))
					return cls;
				var super = type == typeof (NSObject) ? null : ForType (type.BaseType);
				cls = new NativeClass (type, super);
				byType [type] = cls;
				byHandle [cls.Handle] = cls;
				if (!byName.ContainsKey (cls.Name))
					byName [cls.Name] = cls;
				return cls;
			}
		}

		public static NativeClass ForHandle (IntPtr handle)
		{
			lock (Runtime.Lock) {
				NativeClass cls;
				byHandle.TryGetValue (handle, out cls);
				return cls;
			}
		}

		public static NativeClass ForName (string name)
		{
			if (name == null)
				return null;
			lock (Runtime.Lock) {
				NativeClass cls;
				if (byName.TryGetValue (name, out cls))
					return cls;
				ScanAssemblies ();
				Type type;
				if (!registeredTypes.TryGetValue (name, out type))
					return null;
				cls = ForType (type);
				byName [name] = cls;
				return cls;
			}
		}

		// Finds the NSObject-derived types of the stand-in and of the loaded assemblies that use it (the stand-in's first).
		static void ScanAssemblies ()
		{
			var binding = typeof (NSObject).Assembly;
			ScanAssembly (binding, binding);
			foreach (var asm in AppDomain.CurrentDomain.GetAssemblies ())
				ScanAssembly (asm, binding);
		}

		static void ScanAssembly (Assembly asm, Assembly binding)
		{
			if (!scanned.Add (asm))
				return;
			if (asm != binding && Array.Find (asm.GetReferencedAssemblies (), n => n.Name == binding.GetName ().Name) == null)
				return;
			Type [] types;
			try {
				types = asm.GetTypes ();
			} catch (ReflectionTypeLoadException e) {
				types = e.Types;
			}
			foreach (var type in types) {
				if (type == null || !typeof (NSObject).IsAssignableFrom (type) || type.ContainsGenericParameters)
					continue;
				var name = RegisteredName (type);
				if (!registeredTypes.ContainsKey (name))
					registeredTypes [name] = type;
			}
		}

		public NativeMethod FindInstanceMethod (IntPtr sel)
		{
			for (var cls = this; cls != null; cls = cls.Super) {
				NativeMethod method;
				if (cls.Methods (false).TryGetValue (sel, out method))
					return method;
			}
			return null;
		}

		public NativeMethod FindClassMethod (IntPtr sel)
		{
			// The search stops at NSObject's own class methods. In the Objective-C runtime, the
			// root metaclass's superclass is the root class, so class_getClassMethod also finds
			// NSObject's instance methods.
			for (var cls = this; cls != null; cls = cls.Super) {
				NativeMethod method;
				if (cls.Methods (true).TryGetValue (sel, out method))
					return method;
			}
			return null;
		}

		Dictionary<IntPtr, NativeMethod> Methods (bool classSide)
		{
			lock (Runtime.Lock) {
				if (instanceMethods == null)
					Build ();
				return classSide ? classMethods : instanceMethods;
			}
		}

		// The class's own methods: members it declares with [Export], and its overrides of exported members.
		void Build ()
		{
			instanceMethods = new Dictionary<IntPtr, NativeMethod> ();
			classMethods = new Dictionary<IntPtr, NativeMethod> ();
			const BindingFlags flags = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;
			foreach (var m in Type.GetMethods (flags)) {
				if (m.IsSpecialName || m.IsGenericMethodDefinition)
					continue;
				var export = FindExport (m);
				if (export != null)
					Add (export.Selector ?? m.Name, m);
			}
			foreach (var p in Type.GetProperties (flags)) {
				if (p.GetIndexParameters ().Length > 0)
					continue;
				var getter = p.GetGetMethod (true);
				var setter = p.GetSetMethod (true);
				var export = (ExportAttribute) Attribute.GetCustomAttribute (p, typeof (ExportAttribute), false);
				if (export == null && IsOverride (getter ?? setter))
					export = (ExportAttribute) Attribute.GetCustomAttribute (p, typeof (ExportAttribute), true);
				string sel = export == null ? null : (export.Selector ?? p.Name);
				if (getter != null && sel != null)
					Add (sel, getter);
				if (setter == null)
					continue;
				var setterExport = FindExport (setter);
				if (setterExport != null && setterExport.Selector != null)
					Add (setterExport.Selector, setter);
				else if (sel != null)
					Add ("set" + char.ToUpperInvariant (sel [0]) + sel.Substring (1) + ":", setter);
			}
			if (Type == typeof (NSObject))
				Builtins.AddTo (this);
			else if (Name == "UIButton")
				Builtins.AddButtonTo (this);
		}

		static bool IsOverride (MethodInfo m)
		{
			return m != null && m.IsVirtual && m.GetBaseDefinition ().DeclaringType != m.DeclaringType;
		}

		static ExportAttribute FindExport (MethodInfo m)
		{
			var export = (ExportAttribute) Attribute.GetCustomAttribute (m, typeof (ExportAttribute), false);
			if (export == null && IsOverride (m))
				export = (ExportAttribute) Attribute.GetCustomAttribute (m, typeof (ExportAttribute), true);
			return export;
		}

		void Add (string selector, MethodInfo member)
		{
			Add (selector, member, member.IsStatic);
		}

		public void Add (string selector, MethodInfo member, bool classSide)
		{
			var sel = Runtime.GetSelector (selector);
			(classSide ? classMethods : instanceMethods) [sel] = new NativeMethod (member);
		}
	}
}
