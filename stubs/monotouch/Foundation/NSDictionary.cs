// Stand-in for the iOS binding's Foundation.NSDictionary: keys compared with isEqual:, in insertion order.
using System;
using System.Collections;
using System.Collections.Generic;

namespace MonoTouch.Foundation
{
	[Register ("NSDictionary")]
	public class NSDictionary : NSObject, IEnumerable<KeyValuePair<NSObject, NSObject>>
	{
		class KeyComparer : IEqualityComparer<NSObject>
		{
			public bool Equals (NSObject x, NSObject y)
			{
				return x.IsEqual (y);
			}

			public int GetHashCode (NSObject obj)
			{
				return (int) obj.GetNativeHash ();
			}
		}

		List<NSObject> keys = new List<NSObject> ();
		Dictionary<NSObject, NSObject> values = new Dictionary<NSObject, NSObject> (new KeyComparer ());

		public NSDictionary ()
		{
		}

		public NSDictionary (IntPtr handle) : base (handle)
		{
		}

		public uint Count {
			get { return (uint) keys.Count; }
		}

		public NSObject [] Keys {
			get { return keys.ToArray (); }
		}

		// The setter stores, also when called through this type on an NSMutableDictionary.
		public virtual NSObject this [NSObject key] {
			get {
				NSObject value;
				values.TryGetValue (key, out value);
				return value;
			}
			set {
				// In the binding only NSMutableDictionary's setter stores and NSDictionary's
				// throws NotSupportedException; here both store.
				if (value == null)
					throw new ArgumentNullException ("value");
				if (!values.ContainsKey (key))
					keys.Add (key);
				values [key] = value;
			}
		}

		public NSObject this [NSString key] {
			get { return this [(NSObject) key]; }
			set { this [(NSObject) key] = value; }
		}

		public NSObject this [string key] {
			get {
				using (var nskey = new NSString (key))
					return this [(NSObject) nskey];
			}
			set { this [(NSObject) new NSString (key)] = value; }
		}

		public bool ContainsKey (NSObject key)
		{
			return values.ContainsKey (key);
		}

		public bool TryGetValue (NSObject key, out NSObject value)
		{
			return values.TryGetValue (key, out value);
		}

		internal bool RemoveKey (NSObject key)
		{
			if (!values.Remove (key))
				return false;
			keys.RemoveAt (keys.FindIndex (k => k.IsEqual (key)));
			return true;
		}

		public static NSDictionary FromObjectAndKey (NSObject obj, NSObject key)
		{
			var dict = new NSDictionary ();
			dict [key] = obj;
			return dict;
		}

		public static NSDictionary FromObjectsAndKeys (NSObject [] objects, NSObject [] keys)
		{
			if (objects.Length != keys.Length)
				throw new ArgumentException ("objects and keys arrays have different sizes");
			var dict = new NSDictionary ();
			for (int i = 0; i < keys.Length; i++)
				dict [keys [i]] = objects [i];
			return dict;
		}

		public IEnumerator<KeyValuePair<NSObject, NSObject>> GetEnumerator ()
		{
			foreach (var key in keys.ToArray ())
				yield return new KeyValuePair<NSObject, NSObject> (key, values [key]);
		}

		IEnumerator IEnumerable.GetEnumerator ()
		{
			return GetEnumerator ();
		}
	}
}
