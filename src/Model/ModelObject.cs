using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace MonoTouch.Design
{
	/// <summary>
	/// A node of the document model. It keeps the very element it was parsed from, its owner and
	/// the error met while building or rendering it.
	/// </summary>
	public class ModelObject
	{
		string id;

		/// <summary>
		/// The id given, else the element's id (a scene's sceneID).
		/// </summary>
		public string Id {
			get {
				return id ?? Attribute ("id") ?? Attribute ("sceneID");
			}
			set { id = value; }
		}

		public XElement Element { get; set; }

		/// <summary>
		/// The element's attribute of that name, or null.
		/// </summary>
		protected string Attribute (string name)
		{
			return Element == null ? null : (string)Element.Attribute (name);
		}

		public ModelObject Parent { get; set; }

		public Exception Error { get; private set; }

		/// <summary>
		/// Records the error of this object; null clears it.
		/// </summary>
		public void SetError (Exception error)
		{
			Error = error;
		}

		/// <summary>
		/// The document this object belongs to (itself for a document), or null when detached.
		/// </summary>
		public IosDocument Document {
			get {
				for (var m = this; m != null; m = m.Parent) {
					var doc = m as IosDocument;
					if (doc != null)
						return doc;
				}
				return null;
			}
		}

		/// <summary>
		/// The size class the document is shown in; Any without a document.
		/// </summary>
		public SizeClass CurrentSizeClass {
			get {
				var doc = Document;
				return doc == null ? SizeClass.Any : doc.CurrentSizeClass;
			}
		}

		/// <summary>
		/// The models this one owns, for walking the tree.
		/// </summary>
		public virtual IEnumerable<ModelObject> Children {
			get { return Enumerable.Empty<ModelObject> (); }
		}

		/// <summary>
		/// The given models that are there, for Children.
		/// </summary>
		protected static IEnumerable<ModelObject> Present (params ModelObject[] models)
		{
			return models.Where (m => m != null);
		}

		/// <summary>
		/// Whether the owner's variations leave this object installed in the current size class.
		/// The "default" variation and those whose classes match the current one are read, the
		/// most specific include or exclude of this id under the given mask winning.
		/// </summary>
		protected bool IsIncludedByMask (string maskKey)
		{
			var id = Id;
			if (id == null || Parent == null || Parent.Element == null)
				return true;

			var current = CurrentSizeClass;
			bool installed = true;
			int best = -1;
			foreach (var variation in Parent.Element.Elements ("variation")) {
				SizeClass sizeClass;
				if (!SizeClassExtensions.TryParseVariationKey ((string)variation.Attribute ("key"), out sizeClass) || !sizeClass.AppliesTo (current))
					continue;
				var specificity = sizeClass.Specificity ();
				foreach (var mask in variation.Elements ("mask")) {
					if ((string)mask.Attribute ("key") != maskKey)
						continue;
					foreach (var reference in mask.Elements ()) {
						if ((string)reference.Attribute ("reference") == id && specificity >= best) {
							installed = reference.Name.LocalName == "include";
							best = specificity;
						}
					}
				}
			}
			return installed;
		}
	}
}
