using System.Drawing;
using System.Linq;
using MonoTouch.Design;
using MonoTouch.Design.Server;

namespace Xamarin.Interface.ViewHierarchy
{
	/// <summary>
	/// What a load tells the designer about one visual object of the loaded model. Rects and sizes
	/// are written as RectangleConverter and SizeFConverter write them; the members that belong to
	/// views or controllers only are null for other objects.
	/// </summary>
	public class RenderResult
	{
		public string Id { get; set; }
		public string Frame { get; set; }
		public string ConstrainedFrame { get; set; }
		public string BaselineFrame { get; set; }
		public string DocumentFrameDelta { get; set; }
		public string ContentSize { get; set; }
		public string IntrinsicSize { get; set; }
		public string StatusBarFrame { get; set; }
		public ConstraintTypeFlags[] MissingConstraintTypes { get; set; }
		public string[] ConflictingConstraints { get; set; }
		public byte[] RenderedImage { get; set; }
		public string Error { get; set; }

		/// <summary>
		/// One result for the model, if it is visual, and one for each visual object below it.
		/// </summary>
		public static RenderResult[] Collect (ModelObject model)
		{
			return new [] { model }.Concat (model.WalkChildren ()).OfType<VisualObject> ().Select (Create).ToArray ();
		}

		static RenderResult Create (VisualObject model)
		{
			var result = new RenderResult {
				Id = model.Id,
				Frame = Rect (model.Frame),
				ContentSize = BaseUIKitTypeConverter.ToString<SizeF> (model.ContentSize),
				RenderedImage = model.RenderedImage,
				Error = model.Error == null ? null : model.Error.Message
			};

			var view = model as ProxiedView;
			if (view != null) {
				result.ConstrainedFrame = Rect (view.ConstrainedFrame);
				result.BaselineFrame = Rect (view.BaselineFrame);
				result.DocumentFrameDelta = Rect (view.DocumentFrameDelta);
				result.IntrinsicSize = BaseUIKitTypeConverter.ToString<SizeF> (view.IntrinsicSize);
				result.MissingConstraintTypes = view.MissingConstraintTypes;
				result.ConflictingConstraints = view.Constraints.Where (c => c.Conflicting).Select (c => c.Id).ToArray ();
			}

			var controller = model as ProxiedViewController;
			if (controller != null)
				result.StatusBarFrame = Rect (controller.StatusBarFrame);
			return result;
		}

		static string Rect (RectangleF rect)
		{
			return BaseUIKitTypeConverter.ToString<RectangleF> (rect);
		}
	}
}
