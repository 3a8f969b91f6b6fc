/*
 * Prepares proxied UIKit designer objects and renders them into PNG snapshots. Preflight walks a
 * view controller or view tree. It calls AwakeFromNib on custom classes, gives image views
 * placeholder images, and test-draws each view, swapping any view whose Draw throws for an error
 * placeholder. GetScreenSize chooses a simulated frame from the metrics destination, the
 * storyboard runtime, the size class and the orientation, and SetDesiredFrame applies that frame
 * to the model, its scene and the window. EmbedViewController installs a controller under optional
 * tab bar and navigation containers. Render then draws the window or view into a bitmap context at
 * ScaleFactor and stores the PNG bytes on the visual.
 */
using Xamarin.Designer;
using System;
using System.Linq;
using System.Drawing;
using MonoTouch.Foundation;
using MonoTouch.UIKit;
using MonoTouch.CoreGraphics;
using MonoTouch.CoreAnimation;

namespace MonoTouch.Design.Server
{
	public partial class Renderer
	{
		/// <summary>
		/// Scale passed to the bitmap context in Render, so with 2 a 320x480 content size produces
		/// a 640x960 pixel PNG; being a mutable static, it affects every render.
		/// </summary>
		public static int ScaleFactor = 2;

		/// <summary>
		/// Awakens the controller, then preflights its proxied view tree; WatchKit interface
		/// controllers also get their native root view and each WatchKit subview preflighted.
		/// </summary>
		public static void Preflight (ProxiedViewController vc)
		{

			// Awaken our stuff			
			AwakenObject (vc);
			if (vc.View != null)
				Preflight (vc.View);

			if (vc is ProxiedWKInterfaceController) {
				// The controller's ProxiedObject is not a UIView, so its native root view is
				// passed explicitly for image placeholders and the trial draw.
				var uivc = (UIViewController)vc.ProxiedObject;
				Preflight (vc, uivc.View);

				foreach (var subview in ((ProxiedWKInterfaceController)vc).Subviews)
					Preflight (subview);
			}
		}

		/// <summary>
		/// Children are preflighted before their parent; the parent is awakened here, so the core
		/// overload is called with awaken false to avoid waking it a second time.
		/// </summary>
		public static void Preflight (ProxiedView view)
		{
			// Awaken (could be a subclass)
			AwakenObject (view);

			// Load all sub-views
			foreach (var subview in view.Subviews)
				Preflight (subview);

			// Fix images
			Preflight (view, null, false);
		}

		public static void Preflight (ProxiedUiKitObject visual)
		{
			Preflight (visual, null);
		}

		/// <summary>
		/// Core step: optionally awakens the model, resolves the native view (explicit argument
		/// first, else ProxiedObject), assigns placeholder images, forces layout and test-draws the
		/// view.
		/// </summary>
		static void Preflight (ProxiedUiKitObject visual, UIView view, bool awaken = true)
		{
			// Awaken (could be a subclass)
			if (awaken)
				AwakenObject (visual);

			// Models whose ProxiedObject is not a UIView, with no view supplied, get no
			// placeholder and no trial draw.
			view = view ?? visual.ProxiedObject as UIView;
			if (view == null)
				return;

			var imgView = view as UIImageView;
			if (imgView != null && !(imgView is DesignerImageView)) {
				// Outside WatchKit, any empty image view gets a plain placeholder sized to its
				// frame; inside WatchKit only interface-image models do, and every other WatchKit
				// model falls into the labelled cases below whether or not an image is set.
				if ((!visual.IsWatchKitStoryboard || visual is ProxiedWKInterfaceImage) && imgView.Image == null) {
					imgView.Image = ImageResourceManager.DrawPlaceholder (imgView.Frame.Size);
				} else if (visual.IsWatchKitStoryboard) {
					//WatchKit Image
					var row = visual.Parent as ProxiedWKInterfaceTableRow;
					// A table row with an empty group is labelled "Table Row", and because of the
					// else, the group, picker and activity-ring checks are skipped for it.
					if (row != null && !row.Group.Subviews.Any ()) {
						imgView.Image = ImageResourceManager.DrawWKInterfaceGroupPlaceholder (imgView.Frame.Size, "Table Row");
					} else {
						var group = visual as ProxiedWKInterfaceGroup;
						if (group != null && !group.Subviews.Any ()) {
							imgView.Image = ImageResourceManager.DrawWKInterfaceGroupPlaceholder (imgView.Frame.Size, "Group");
						}

						// These checks are independent, so a later match overwrites an image
						// assigned by an earlier one.
						var picker = visual as ProxiedWKInterfacePicker;
						if (picker != null) {
							imgView.Image = ImageResourceManager.DrawWKInterfaceGroupPlaceholder (imgView.Frame.Size, "Picker");
						}

						var activityRing = visual as ProxiedWKInterfaceActivityRing;
						if (activityRing != null) {
							imgView.Image = ImageResourceManager.DrawWKInterfaceGroupPlaceholder (imgView.Frame.Size, "Activity Ring");
						}
					}
				}

			}

			try {
				// Layout is forced first so the frame checked next reflects constraints and
				// subview layout before anything is drawn.
				view.LayoutIfNeeded ();
				view.LayoutSubviews ();

				var frame = view.Frame;
				// Zero or negative sizes skip the trial draw entirely; no context is opened for
				// them.
				if (frame.Width <= 0 || frame.Height <= 0)
					return;

				// The image in this scale-1 context is never retrieved; drawing here only exposes
				// exceptions thrown by the view's Draw.
				UIGraphics.BeginImageContextWithOptions (frame.Size, false, 1);

				try {
					view.Draw (view.Bounds);
				} catch (Exception ex) {
					// The failing native view is replaced by an error PlaceholderView showing
					// DisplayClassName, and ProxiedObject is updated so later rendering uses the
					// placeholder.
					visual.SetError (ex);

					// Failback
					visual.ProxiedObject = view.ReplaceWith (
						new PlaceholderView (visual.DisplayClassName,
							PlaceholderStyle.Error | PlaceholderStyle.CenterView, view.GetType (), view));
				} finally {
					// Runs even when Draw throws, so this temporary context is always popped and
					// never left on the stack for Render.
					UIGraphics.EndImageContext ();
				}
			} catch (Exception ex) {
				// Catches exceptions from layout and from the placeholder replacement itself,
				// recording them on the model instead of propagating.
				visual.SetError (ex);
			}
		}

		/// <summary>
		/// Only models with a custom class are awakened, and only when the runtime type overrides
		/// AwakeFromNib; exceptions are wrapped in ProxiedException and stored on the model, not
		/// rethrown.
		/// </summary>
		static void AwakenObject (ProxiedUiKitObject model)
		{
			if (model == null)
				return;

			if (string.IsNullOrEmpty (model.CustomClass))
				return;

			var obj = model.ProxiedObject as NSObject;

			try {
				if (obj != null && obj.GetType ().OverridesAwakeFromNib ())
					obj.AwakeFromNib ();
			} catch (Exception ex) {
				model.SetError (new ProxiedException (ex));
			}
		}

		/// <summary>
		/// Preset screen rectangles at the origin, sized from DeviceTrait point sizes;
		/// GetDefaultScreenSize and GetScreenSize choose among them.
		/// </summary>
		static readonly RectangleF iPhoneStandard = new RectangleF (PointF.Empty,
			                                            DeviceTrait.IPhone35.Resolution.PointSize);

		static readonly RectangleF iPhoneLong = new RectangleF (PointF.Empty,
			                                        DeviceTrait.IPhoneRetina4.Resolution.PointSize);

		static readonly RectangleF iphone47 = new RectangleF (PointF.Empty,
			                                  DeviceTrait.IPhoneRetina47.Resolution.PointSize);
		static readonly RectangleF iphone55 = new RectangleF (PointF.Empty,
			                                  DeviceTrait.IPhoneRetina55.Resolution.PointSize);

		static readonly RectangleF iPad = new RectangleF (PointF.Empty, DeviceTrait.IPadOriginal.Resolution.PointSize);
		static readonly RectangleF appleTV4  = new RectangleF  (PointF.Empty, DeviceTrait.AppleTV1080p.Resolution.PointSize);

		/// <summary>
		/// Fixed Apple TV split view detail and master sizes in points, both 1080 high.
		/// </summary>
		static readonly RectangleF appleTVDetail = new RectangleF (PointF.Empty, new SizeF (1285, 1080));
		static readonly RectangleF appleTVMaster = new RectangleF (PointF.Empty, new SizeF (634, 1080));


		/// <summary>
		/// Controllers are rendered through the whole window so containers such as navigation bars
		/// appear; views are rendered alone. The result is stored as PNG bytes on the visual.
		/// </summary>
		public static void Render (SimulatedMetricsContainer metrics, UIWindow window, VisualObject visual, object obj)
		{
			UIGraphics.BeginImageContextWithOptions (visual.ContentSize, false, ScaleFactor);

			var g = UIGraphics.GetCurrentContext ();
			Exception error = null;

			// if we're rendering a view controller, we want to find the root view of it
			// and render that instead. This is so we get things like navigation bars

			var uivc = obj as UIViewController;
			if (uivc != null) {
				if (!TryRender (window, g, ref error))
					LoggingService.LogWarning ("TryRender failed on {0}", window);

				//Hide StatusBar Fake Views
				NativeExtensions.TryHideStatusBarViews (UIApplication.SharedApplication);

				var statusBar = NativeExtensions.GetStatusBarWindow (UIApplication.SharedApplication);
				if (statusBar != null && metrics.StatusBar != null) {
					statusBar.Frame = window.Frame;
					// The status bar window is resized to the window frame and drawn after it, so
					// it overlays the top of the snapshot.
					statusBar.Layer.RenderInContext (g);
				}
			}

			// if this is a UIView then we just take a snapshot of the view itself,
			// the delegates should have already done any additional rendering

			var uiv = obj as UIView;
			if (uiv != null && g != null) {
				TryRender (uiv, g, ref error);
			}

			if (g == null)
				return;

			// The image must be read before EndImageContext, which pops the context it comes from.
			using (var img = UIGraphics.GetImageFromCurrentImageContext ()) {
				UIGraphics.EndImageContext ();
				if (img == null)
					return;

				using (var data = img.AsPNG ()) {
					if (data == null)
						return;

					var buf = new byte [data.Length];
					// Copies the native PNG bytes into a managed array; the length is cast to int
					// for Marshal.Copy.
					System.Runtime.InteropServices.Marshal.Copy (data.Bytes, buf, 0, (int)data.Length);
					visual.RenderedImage = buf;

					// An earlier error on the visual, such as one from preflight or awakening,
					// takes precedence over a rendering error.
					if (visual.Error == null && error != null)
						visual.SetError (error);
				}
			}
		}

		/// <summary>
		/// On iOS 7 and later, draws the view hierarchy into the current UIGraphics context and
		/// ignores ctx; empty bounds draw nothing but still count as success. Exceptions set error
		/// and return false.
		/// </summary>
		static bool TryRender (UIView view, CGContext ctx, ref Exception error)
		{
			// Modern iOS
			if (ServerParser.AtLeastiOS7) {
				try {
					if (!view.Bounds.IsEmpty)
						view.DrawViewHierarchy (view.Bounds, true);

					return true;
				} catch (Exception ex) {
					error = ex;
					return false;
				}
			}

			bool hidden = false;
			// The original alpha of 0 is restored after the layer render below.
			if (view.Alpha == 0f) {
				// views with an alpha of 0 appear to turn opaque when rendered
				// so make it transparent temporarily
				hidden = true;
				view.Alpha = 1f;
			}

			bool success = TryRender (view.Layer, ctx, ref error);

			if (hidden)
				view.Alpha = 0f;

			return success;
		}

		static bool TryRender (CALayer layer, CGContext ctx, ref Exception error)
		{
			try {
				layer.RenderInContext (ctx);
				return true;
			} catch (Exception ex) {
				error = ex;
				return false;
			}
		}

		/// <summary>
		/// Without a storyboard the current device idiom decides; otherwise the target runtime
		/// picks iPad, Apple TV (with renderAsPad false) or the 3.5-inch iPhone size.
		/// </summary>
		static RectangleF GetDefaultScreenSize (ProxiedUiKitObject model, out bool renderAsPad)	
		{							
			if (model.Storyboard == null) {
				renderAsPad = UIDevice.CurrentDevice.UserInterfaceIdiom == UIUserInterfaceIdiom.Pad;
				return renderAsPad ? iPad : iPhoneStandard;
			} 
			var runtime = model.Storyboard.TargetRuntime;
			renderAsPad = runtime == DeviceFamily.iPad;
			if (renderAsPad)
				return iPad;
			if (runtime == DeviceFamily.AppleTV)
				return appleTV4;			
			return iPhoneStandard;
		}

		/// <summary>
		/// The obj argument is not used; all work happens in Preprocess.
		/// </summary>
		public static void ApplyMetrics (SimulatedMetricsContainer metrics, UIWindow window, ProxiedUiKitObject model, object obj)
		{
			Preprocess (model, metrics, window);
		}

		/// <summary>
		/// Destination metrics take precedence: named screens, freeform, split-view detail or
		/// master, page sheet, and form sheet; otherwise the UIView frame, the size class or the
		/// device default. WatchKit heights are then grown, and landscape swaps width and height.
		/// </summary>
		static RectangleF GetScreenSize (ProxiedUiKitObject model, SimulatedMetricsContainer metrics, out bool renderAsPad)
		{
			var statusBar = NativeExtensions.GetStatusBarFrame (UIApplication.SharedApplication);
			var bottomToolBarFrame = model is ProxiedViewController ? ((ProxiedViewController)model).BottomBarFrame : RectangleF.Empty;
			var topToolBarFrame = model is ProxiedViewController ? ((ProxiedViewController)model).TopBarFrame : RectangleF.Empty; 

			// if the UI views are translucent, we don't have to reserve extra space
			// for the bars. those are laid behind the content on the next step
			bool hasTranslucentUI = metrics.TopBar != null && metrics.TopBar.IsTranslucentWithDefault (model.ProxiedObject is UIViewController && !NativeExtensions.ApplicationUsesLegacyUI && ((UIViewController)model.ProxiedObject).EdgesForExtendedLayout.HasFlag (UIRectEdge.Top));
			bool hasTranslucentBottomUI = metrics.BottomBar != null && metrics.BottomBar.IsTranslucent;
			bool isWatchKit = model.IsWatchKitStoryboard;

			var defaultSize = GetDefaultScreenSize (model, out renderAsPad);
			var orientation = metrics.Orientation;
			var parentScreenMetrics = model.Storyboard != null ? model.Storyboard.DefaultSimulatedMetrics : null;
			// The width and height swap further down depends on this.
			var isLandscape = orientation != null && !orientation.IsPortrait;

			if (model.ProxiedObject is UIView) {
				// This frame survives only when the freeform branch below finds neither an
				// explicit size nor a view.
				defaultSize = ((UIView)model.ProxiedObject).Frame.ToRectangleF ();
			}

			var dest = metrics.Destination as SimulatedScreenMetrics;
			if (dest != null) {
				switch (dest.Type) {
					case "retina3.5":
						defaultSize = iPhoneStandard;
						break;
					case "retina4":
						defaultSize = iPhoneLong;
						break;
					case "retina47":
						defaultSize = iphone47;
						break;
					case "retina55":
						defaultSize = iphone55;
						break;
					case "iPad":
						defaultSize = iPad;
						renderAsPad = true;
						break;
					default:
						// Unknown screen types fall back to the device default, which also resets
						// renderAsPad.
						defaultSize = GetDefaultScreenSize (model, out renderAsPad);
						break;
				}
			} else if (metrics.Destination is SimulatedFreeformSizeMetrics) {
				var freeformMetrics = ((SimulatedFreeformSizeMetrics)metrics.Destination);

				var freeformView = model is ProxiedViewController ? ((ProxiedViewController)model).View : model as ProxiedView;

				if (!freeformMetrics.Size.IsEmpty) {
					defaultSize = new RectangleF (PointF.Empty, freeformMetrics.Size);
				} else if (freeformView != null) {
					defaultSize = ((UIView)freeformView.ProxiedObject).Frame.ToRectangleF ();

					// if no explicit size given, calculate what the size might be 
					var h = 0f;
					if (metrics.TopBarSet && metrics.TopBar != null && !hasTranslucentUI)
						h += statusBar.Height;
					if (!hasTranslucentUI)
						h += topToolBarFrame.Height;
					defaultSize.Y -= h;

					// Legacy UI always adds the bottom bar height, even for translucent bars.
					if (NativeExtensions.ApplicationUsesLegacyUI)
						h += bottomToolBarFrame.Height;
					else if (!hasTranslucentBottomUI)
						h += bottomToolBarFrame.Height;
					defaultSize.Height += h;
				}
			} else if (metrics.Destination is SimulatedSplitViewDetailSizeMetrics) {
				// Uses the storyboard's default metrics unless they are also a detail destination,
				// which would recurse forever; the recursive result already has its orientation
				// applied, so isLandscape is cleared to avoid swapping twice.
				if (parentScreenMetrics != null && !(parentScreenMetrics.Destination is SimulatedSplitViewDetailSizeMetrics)) {
					defaultSize = GetScreenSize (model, parentScreenMetrics, out renderAsPad).ToRectangleF ();
					isLandscape = false;
				} else if (model.TargetRuntime == DeviceFamily.AppleTV) {
					defaultSize = appleTVDetail;
				} else  {
					defaultSize = renderAsPad ? iPad : iPhoneLong;	
				}
				
			} else if (metrics.Destination is SimulatedSplitViewMasterSizeMetrics) {
				if (parentScreenMetrics != null && !(parentScreenMetrics.Destination is SimulatedSplitViewMasterSizeMetrics)) {
					defaultSize = GetScreenSize (model, parentScreenMetrics, out renderAsPad).ToRectangleF ();
					// On iPad the master column keeps the parent height but is fixed at 320 pt
					// wide.
					if (renderAsPad)
						defaultSize.Width = 320;					
					isLandscape = false;
				} else if (model.IsTVStoryboard) {
					defaultSize = appleTVMaster;
				} else {
					defaultSize = new RectangleF (0, 0, 320, renderAsPad ? 852 : 568); 	
				}
			} else if (metrics.Destination is SimulatedModalPageSheetMetrics) {
				defaultSize = iPad;
			} else if (metrics.Destination is SimulatedModalFormSheetMetrics) {
				defaultSize = new RectangleF (0, 0, 540, 620);
			} else if (UseUIViewFrame (model)) {
				defaultSize = ((UIView)model.ProxiedObject).Frame.ToRectangleF ();
			} else if (UseSizeClassFrame (model)) {
				defaultSize = new RectangleF (PointF.Empty, model.CurrentSizeClass.ToSizeF (isWatchKit));
			} else {
				defaultSize = GetDefaultScreenSize (model, out renderAsPad);	
			}


			//WatchKit, NotificationController main frame is a combination of the static, and the scrollview beneath it
			if (isWatchKit) {
				var sv = default(UIScrollView);
				var vc = model.ProxiedObject as UIViewController;
				if (vc != null)
					sv = vc.View as UIScrollView;
				if (sv != null) {
					// Example: content height 300 plus a top inset of 20 needs 320, so a shorter
					// frame is stretched to 320 and a taller one is kept.
					var desiredHeight = sv.ContentSize.Height + sv.ContentInset.Top;
					defaultSize.Height = Math.Max (defaultSize.Height, desiredHeight);
				}
			}

			// make sure the simulated size and orientation are in sync
			if (isLandscape && !(metrics.Destination is SimulatedFreeformSizeMetrics))
				defaultSize = new RectangleF (defaultSize.Location, new SizeF (defaultSize.Height, defaultSize.Width));

			return defaultSize;
		}

		/// <summary>
		/// For Xib files the UIView frame is used only when no simulated metrics are set; for
		/// storyboards any UIView qualifies.
		/// </summary>
		static bool UseUIViewFrame (ProxiedUiKitObject model)
		{		
			return model.Storyboard is Xib ? 
				(model.ProxiedObject is UIView && !model.HasSimulatedMetrics) : 
				(model.ProxiedObject is UIView);
		}

		static bool UseSizeClassFrame (ProxiedUiKitObject model)
		{
			return model.Storyboard != null && model.Storyboard.UseSizeClasses && !model.IsTVStoryboard;
		}

		/// <summary>
		/// Under legacy UI with no top bar set, the size is shifted below the status bar: 320x480
		/// becomes y 20, height 460. Controllers, their parent Scene and the window get the raw
		/// size; other models and the caller get the shifted one.
		/// </summary>
		static RectangleF SetDesiredFrame (ProxiedUiKitObject model,
		                            SimulatedMetricsContainer metrics, UIWindow window)
		{			
			bool renderAsPad;

			var rawsize = GetScreenSize (model, metrics, out renderAsPad);
			var size = rawsize;
			if (NativeExtensions.ApplicationUsesLegacyUI && !metrics.TopBarSet) {
				var statusBar = NativeExtensions.GetStatusBarFrame (UIApplication.SharedApplication);
				size.Y += statusBar.Height;
				size.Height -= statusBar.Height;
			}

			if (model is ProxiedViewController)
				model.SetFrame (rawsize.ToRectangleF ());
			else
				model.SetFrame (size.ToRectangleF ());

			if (model.Parent is Scene) {
				var s = (Scene)model.Parent;
				s.SetFrame (new RectangleF (s.Frame.Location, rawsize.Size.ToSizeF ()));
			}
			window.Frame = new RectangleF (window.Frame.Location, rawsize.Size);
			return size;
		}

		/// <summary>
		/// Installs the controller as the window's root, wrapped in the tab bar and navigation
		/// controllers when given, then sizes the root view to viewSize. On failure it repeats with
		/// an error placeholder controller.
		/// </summary>
		static void EmbedViewController (ProxiedUiKitObject vcModel, RectangleF viewSize,
			UIViewController parsedController, UITabBarController tabBarController,
			UINavigationController navigationController, UIWindow window)
		{
			try {
				var pvc = parsedController as UIPageViewController;
				if (pvc != null)
					pvc.Delegate = new TypeInstantiators.PageViewControllerDelegate ();

				if (navigationController != null && tabBarController != null) {
				
					tabBarController.AddChildViewController (navigationController);
				
					navigationController.TabBarItem = parsedController.TabBarItem;

					window.RootViewController = tabBarController;
					window.RootViewController.View.Frame = parsedController.View.Frame;

					navigationController.PushViewController (parsedController, false);
				
				} else if (tabBarController != null) {
					window.RootViewController = tabBarController;
					window.RootViewController.View.Frame = parsedController.View.Frame;

					var tabBarItem = parsedController.TabBarItem;
				
					// The controller is added with a blank tab bar item, and its original item is
					// restored afterwards.
					parsedController.TabBarItem = new UITabBarItem ();
					tabBarController.AddChildViewController (parsedController);
					parsedController.TabBarItem = tabBarItem;
				
				} else if (navigationController != null) {
					window.RootViewController = navigationController;
					window.RootViewController.View.Frame = parsedController.View.Frame;

					navigationController.PushViewController (parsedController, false);
				
				} else {
					var autosize = parsedController.View.AutosizesSubviews;
					var f = parsedController.View.Frame;
				
					// deal with UIKit's broken use of frames (specifying the frame AND AutoSizesSubviews causes it to add the property to the frame)
					parsedController.View.AutosizesSubviews = false;
				
					window.RootViewController = parsedController;
					parsedController.View.Frame = f;
				
					parsedController.View.AutosizesSubviews = autosize;
				}

				// A non-controller model hosted in a controller with exactly one subview has that
				// subview sized to viewSize at the origin.
				if (!(vcModel.ProxiedObject is UIViewController) && parsedController.View.Subviews.Length == 1) {
					parsedController.View.Subviews [0].Frame = new RectangleF (PointF.Empty, viewSize.Size);
				} else {
					// Setting a one-point-larger frame first makes the final assignment always a
					// real change from the current frame.
					window.RootViewController.View.Frame = new RectangleF (viewSize.Location, new SizeF (viewSize.Width + 1, viewSize.Height + 1));
					window.RootViewController.View.Frame = viewSize;
				}

				// fix issue with autolayout messing with the navigation bar
				var navController = parsedController as UINavigationController;
				if (navController != null && navController.NavigationBar != null) {
					var f = navController.NavigationBar.Frame;
					// Only the navigation bar width is reset, to viewSize; its position and height
					// are kept.
					navController.NavigationBar.Frame = new RectangleF (f.X, f.Y, viewSize.Width, f.Height);
				}
			} catch (Exception ex) {
				// The error is recorded on the model, and the same containers then embed an error
				// placeholder controller in its place.
				vcModel.SetError (ex);
				EmbedViewController (vcModel, viewSize, new PlaceholderViewController (vcModel.DisplayClassName,
				                                                                      PlaceholderStyle.Error | PlaceholderStyle.Inset | PlaceholderStyle.CenterViewController, null, null), tabBarController,
					navigationController, window);
			}
		}
	}
}
