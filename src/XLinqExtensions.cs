using System;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;

namespace MonoTouch.Design
{
	/// <summary>
	/// Readers of the document's elements: attributes with defaults (YES/NO booleans, invariant
	/// numbers), children by their "key", and the rect, size and inset elements.
	/// </summary>
	public static class XLinqExtensions
	{
		public static string AttributeOrDefault (this XElement element, string name)
		{
			return AttributeOrDefault (element, name, null);
		}

		public static string AttributeOrDefault (this XElement element, string name, string defaultValue)
		{
			var attribute = element.Attribute (name);
			return attribute == null ? defaultValue : attribute.Value;
		}

		public static T AttributeOrDefault<T> (this XElement element, string name, T defaultValue)
		{
			var attribute = element.Attribute (name);
			if (attribute == null)
				return defaultValue;
			var text = attribute.Value;
			if (typeof (T) == typeof (bool)) {
				if (text == "YES")
					return (T) (object) true;
				if (text == "NO")
					return (T) (object) false;
			}
			return (T) Convert.ChangeType (text, typeof (T), CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// The attribute as the variations of the element that apply to the size class state it
		/// (the most specific one winning), else as the element states it, else the default.
		/// </summary>
		public static string AttributeOrDefault (this XElement element, string name, SizeClass? sizeClass, string defaultValue)
		{
			var variation = VariationStating (element, sizeClass, v => v.Attribute (name) != null);
			return AttributeOrDefault (variation ?? element, name, defaultValue);
		}

		public static string SafeAttributeOrDefault (this XElement element, string name, string defaultValue)
		{
			return element == null ? defaultValue : AttributeOrDefault (element, name, defaultValue);
		}

		/// <summary>
		/// The child whose "key" attribute is <paramref name="key"/>, looked up first in the
		/// variations that apply to the size class, if one is given.
		/// </summary>
		public static XElement ElementByKey (this XElement element, string key, SizeClass? sizeClass = null)
		{
			var variation = VariationStating (element, sizeClass, v => ChildByKey (v, key) != null);
			return ChildByKey (variation ?? element, key);
		}

		public static XElement SafeElementByKey (this XElement element, string key)
		{
			return element == null ? null : ElementByKey (element, key);
		}

		public static RectangleF? GetRect (this XElement element, string key)
		{
			var rect = ElementByKey (element, key);
			if (rect == null)
				return null;
			return new RectangleF (rect.AttributeOrDefault ("x", 0f), rect.AttributeOrDefault ("y", 0f), rect.AttributeOrDefault ("width", 0f), rect.AttributeOrDefault ("height", 0f));
		}

		public static SizeF? GetSize (this XElement element, string key)
		{
			var size = ElementByKey (element, key);
			if (size == null)
				return null;
			return new SizeF (size.AttributeOrDefault ("width", 0f), size.AttributeOrDefault ("height", 0f));
		}

		/// <summary>
		/// An inset element as a rectangle: minX, minY, maxX and maxY as X, Y, Width and Height.
		/// </summary>
		public static RectangleF? GetInset (this XElement element, string key)
		{
			var inset = ElementByKey (element, key);
			if (inset == null)
				return null;
			return new RectangleF (inset.AttributeOrDefault ("minX", 0f), inset.AttributeOrDefault ("minY", 0f), inset.AttributeOrDefault ("maxX", 0f), inset.AttributeOrDefault ("maxY", 0f));
		}

		public static string GetId (this XElement element)
		{
			return (string) element.Attribute ("id");
		}

		public static void RemoveByKey (this XElement element, string key)
		{
			element.Elements ().Where (e => (string) e.Attribute ("key") == key).Remove ();
		}

		/// <summary>An attribute's value or an element's text.</summary>
		public static string GetValue (this XObject xobject)
		{
			var attribute = xobject as XAttribute;
			if (attribute != null)
				return attribute.Value;
			var element = xobject as XElement;
			return element == null ? null : element.Value;
		}

		static XElement ChildByKey (XElement element, string key)
		{
			return element.Elements ().FirstOrDefault (e => (string) e.Attribute ("key") == key);
		}

		static XElement VariationStating (XElement element, SizeClass? sizeClass, Func<XElement, bool> states)
		{
			if (sizeClass == null)
				return null;
			XElement best = null;
			int bestSpecificity = -1;
			foreach (var variation in element.Elements ("variation")) {
				SizeClass variationClass;
				if (!SizeClassExtensions.TryParseVariationKey ((string) variation.Attribute ("key"), out variationClass) || !variationClass.AppliesTo (sizeClass.Value) || !states (variation))
					continue;
				var specificity = variationClass.Specificity ();
				if (specificity > bestSpecificity) {
					best = variation;
					bestSpecificity = specificity;
				}
			}
			return best;
		}
	}
}
