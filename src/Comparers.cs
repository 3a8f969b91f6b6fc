/*
 * Supplies shared equality comparers for native objects, colors and assembly names, each usable as
 * a ready-made static instance in dictionaries or sets. Every comparer treats two nulls as equal
 * and a single null as unequal, and throws when asked to hash null. The color comparer falls back
 * to the native-object comparer when it cannot read RGBA values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using MonoTouch;
using MonoTouch.Foundation;
using MonoTouch.UIKit;

namespace MonoTouch.Design {
	
	public static class Comparers {
		
		public static readonly IEqualityComparer<NSObject> NSObject = new NSObjectComparer ();
		public static readonly IEqualityComparer<UIColor> UIColor = new UIColorComparer ();
		public static readonly IEqualityComparer<AssemblyName> AssemblyName = new AssemblyNameComparer ();
		
		private class NSObjectComparer : IEqualityComparer<NSObject> {
			
			public bool Equals (NSObject x, NSObject y) {
				if (object.ReferenceEquals (null, x)) {
					return object.ReferenceEquals (null, y);
				} else if (object.ReferenceEquals (null, y)) {
					return false;
				}
				// Equality is decided by the native object's IsEqual, so distinct wrappers can
				// compare equal.
				return x.IsEqual (y);
			}
			
			public int GetHashCode (NSObject obj) {
				#pragma warning disable 184, 1717
				if (object.ReferenceEquals (null, obj)) {
					throw new ArgumentNullException ("obj");
				}
				#pragma warning restore 184, 1717
				// The native hash is narrowed to int by an explicit cast.
				return (int) obj.GetNativeHash();
			}
		}
		
		private class UIColorComparer : IEqualityComparer<UIColor> {
			
			public bool Equals (UIColor one, UIColor two) {
				if (object.ReferenceEquals (null, one)) {
					return object.ReferenceEquals (null, two);
				} else if (object.ReferenceEquals (null, two)) {
					return false;
				}
				// Components are compared only if both colors can report RGBA; otherwise native
				// equality decides.
				if (one.CanGetRGBA() && two.CanGetRGBA()) {
					float red1, green1, blue1, alpha1;
					one.GetRGBA (out red1, out green1, out blue1, out alpha1);
					float red2, green2, blue2, alpha2;
					two.GetRGBA (out red2, out green2, out blue2, out alpha2);
					// Components must match exactly, with no tolerance.
					return red1 == red2 && green1 == green2 && blue1 == blue2 && alpha1 == alpha2;
				}
				return Comparers.NSObject.Equals (one, two);
			}
			
			public int GetHashCode (UIColor obj) {
				#pragma warning disable 184, 1717
				if (object.ReferenceEquals (null, obj)) {
					throw new ArgumentNullException ("obj");
				}
				#pragma warning restore 184, 1717
				if (obj.CanGetRGBA()) {
					float red, green, blue, alpha;
					obj.GetRGBA (out red, out green, out blue, out alpha);
					// Each component is truncated to int before XOR, so a red of 0.5 contributes 0
					// and only whole-number components change the hash.
					return (int) red ^ (int) green ^ (int) blue ^ (int) alpha;
				}
				return Comparers.NSObject.GetHashCode(obj);
			}
		}
		
		private class AssemblyNameComparer : IEqualityComparer<AssemblyName> {
			
			public bool Equals (AssemblyName x, AssemblyName y) {
				if (object.ReferenceEquals (null, x)) {
					return object.ReferenceEquals (null, y);
				} else if (object.ReferenceEquals (null, y)) {
					return false;
				}
				// Names match ordinally, then version and culture; public key tokens are compared
				// only when neither name is flagged Retargetable.
				return string.Equals (x.Name, y.Name, StringComparison.Ordinal) &&
					x.Version == y.Version &&
					((x.CultureInfo == null && y.CultureInfo == null) || (x.CultureInfo != null && x.CultureInfo.Equals (y.CultureInfo))) &&
					(x.Flags.HasFlag (AssemblyNameFlags.Retargetable) || y.Flags.HasFlag (AssemblyNameFlags.Retargetable) ||
					(x.GetPublicKeyToken() == null && y.GetPublicKeyToken() == null) ||
					(x.GetPublicKeyToken() != null && y.GetPublicKeyToken() != null && x.GetPublicKeyToken().SequenceEqual (y.GetPublicKeyToken())));
			}
			
			public int GetHashCode (AssemblyName obj) {
				#pragma warning disable 184, 1717
				if (object.ReferenceEquals (null, obj)) {
					throw new ArgumentNullException ("obj");
				}
				#pragma warning restore 184, 1717
				// The token is left out of the hash, so Retargetable names that are equal despite
				// differing tokens still hash alike.
				return obj.Name.GetHashCode() ^ (obj.Version != null ? obj.Version.GetHashCode() : 0) ^ (obj.CultureInfo != null ? obj.CultureInfo.GetHashCode() : 0);
			}
		}
	}
}
