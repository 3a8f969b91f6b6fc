/*
 * Runs a design session on the device: it parses interface XML into model objects and renders
 * them, using custom control assemblies, images and fonts sent to it. The static constructor runs
 * once per process. It finds the Xcode bundle, developer and assembly roots from environment
 * variables, sets the renderer scale, selects the catalog for the installed Xcode version, and
 * indexes the .dll files for an AssemblyResolve handler. Each instance fills its DesignSession
 * from caches shared by all sessions and owns its own image and custom class managers. LoadFullXml
 * builds the root parse context that LoadOptimisedXml and later LoadXml calls parse against.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;

using MonoTouch.Foundation;
using MonoTouch.CoreGraphics;
using MonoTouch.CoreText;
using MonoTouch.ObjCRuntime;

using TouchUnit.Bindings;
using MonoTouch.Design;
using SpecificationModelBuilder;
using Xamarin;
using Xamarin.Interface.Dynamic;
using Xamarin.Interface.Model;
using Xamarin.Interface.Serialization;
using Xamarin.Interface.ViewHierarchy;
using System.Xml.Linq;
using System.Collections.Concurrent;
using MonoTouch.UIKit;

namespace MonoTouch.Design.Server {
	public partial class SessionController {
		[DebuggerBrowsable (DebuggerBrowsableState.Never)]
		static string xcodeAppRoot;
		[DebuggerBrowsable (DebuggerBrowsableState.Never)]
		static string xcodeDeveloperRoot;
		[DebuggerBrowsable (DebuggerBrowsableState.Never)]
		static string monotouchAssemblyRoot;
		/// <summary>
		/// Maps each assembly name found under MonoTouchAssemblyRoot to the first file seen with
		/// that name. If enumeration fails partway, it keeps whatever was added before the failure.
		/// </summary>
		static Dictionary<AssemblyName, string> gacAssemblyPaths;
		[DebuggerBrowsable (DebuggerBrowsableState.Never)]
		CustomClassManager customClassManager;
		[DebuggerBrowsable (DebuggerBrowsableState.Never)]
		DesignSession session;
		[DebuggerBrowsable (DebuggerBrowsableState.Never)]
		ImageResourceManager imageResources;
		/// <summary>
		/// Keyed by resource name and shared by all sessions, so a font posted again under the same
		/// name is not registered a second time.
		/// </summary>
		static Dictionary<string, FontLibrary.FontInfo> FontResources = new Dictionary<string, FontLibrary.FontInfo> ();
		/// <summary>
		/// Keeps each registered font's byte array referenced for the life of the process. A
		/// HashSet of arrays compares by reference, so equal bytes in two arrays are both kept.
		/// </summary>
		static HashSet<byte[]> FontBuffers = new HashSet<byte[]> ();

		[DebuggerBrowsable (DebuggerBrowsableState.Never)]
		ParseContext rootContext;

		/// <summary>
		/// Created on first use of ReusableWindow and then shared by every parse context this class
		/// creates.
		/// </summary>
		static UIWindow reusableWindow = null;
		/// <summary>
		/// These static caches are filled on first call and returned unchanged afterwards, whatever
		/// the arguments.
		/// </summary>
		static Version cachedXcodeVersion = null;
		static DataPackEntry[] cachedDataPack = null;
		FontLibrary cachedFonts = null;
		static SerializableDictionary<string> cachedLocales = null;

		/// <summary>
		/// Order matters here. xcodeDeveloperRoot and ReadXcodeVersion both read XcodeAppRoot, and
		/// the .dll scan reads MonoTouchAssemblyRoot, so the roots must be set first. If
		/// TryGetXcodeAppRoot throws, the type fails to initialize and every later use of the class
		/// throws TypeInitializationException.
		/// </summary>
		static SessionController ()
		{
			xcodeAppRoot = TryGetXcodeAppRoot ("XCODE_APP_ROOT", new string [] {"IOS_SIMULATOR_PLATFORM_RUNTIME_ROOT", "IPHONE_SIMULATOR_ROOT"});
			xcodeDeveloperRoot = Path.Combine (XcodeAppRoot, "Contents", "Developer");
			monotouchAssemblyRoot = TryGetMonoTouchAssemblyRoot ("MONOTOUCH_ASSEMBLY_ROOT", "/Developer/MonoTouch/usr/lib/mono/2.1");

			SetScaleFactor ();
			var host = PlatformInfo.Host.Name.ToDeviceFamily ();
			// This first ReadXcodeVersion call also fills the version cache that every session
			// reads later.
			Catalog.SelectXcodeVersion (ReadXcodeVersion (), host);

			try {
				gacAssemblyPaths = new Dictionary<AssemblyName, string> (Comparers.AssemblyName);
				foreach (var filepath in Directory.EnumerateFiles (MonoTouchAssemblyRoot, "*.dll", SearchOption.AllDirectories)) {
					try {
						var name = AssemblyName.GetAssemblyName (filepath);
						if (!gacAssemblyPaths.ContainsKey (name)) {
							gacAssemblyPaths.Add (name, filepath);
						}
					} catch {
						LoggingService.LogError ("Assembly '{0}' could not be loaded from the GAC", filepath);
					}
				}
			} catch (Exception e) {
				LoggingService.LogError ("Couldn't enumerate GAC assemblies: ", e);
			}

			// Returns null for names that are not in the index, so other resolvers can still try.
			// A match is loaded from its file path.
			AppDomain.CurrentDomain.AssemblyResolve += (s, e) => {
				string location;
				return gacAssemblyPaths.TryGetValue (new AssemblyName (e.Name), out location)?
					Assembly.LoadFile (location) : null;
			};
		}

		public SessionController (string id)
		{
			Version v;
			// IosVersion is null when the system version string does not parse. The data pack,
			// locales and Xcode version come from the static caches. Assemblies loaded from bytes
			// have an empty Location, so the Where drops them from LoadedAssemblies.
			Session = new DesignSession (id) {
				IosVersion = Version.TryParse(UIDevice.CurrentDevice.SystemVersion, out v)? v : null,
				XcodeVersion = ReadXcodeVersion(),
				DataPack = FetchExtraDataPack(DataPack.IosDesignerData),
				FontLibrary = FontLibrary,
				LocaleRegistry = GetLocaleRegistry(),
				DefaultPredefinedColors = GetDefaultPredefinedColors(),
				LoadedAssemblies = AppDomain.CurrentDomain.GetAssemblies ().Select (a => Path.GetFileName (a.Location)).Where (a => !string.IsNullOrEmpty (a)).ToArray () 
			};
			ImageResources = new ImageResourceManager ();
			CustomClassManager = new CustomClassManager ();
		}

		#region Paths

		public static string XcodeAppRoot {
			get { return xcodeAppRoot; }
		}

		public static string XcodeDeveloperRoot {
			get { return xcodeDeveloperRoot; }
		}

		public static string MonoTouchAssemblyRoot {
			get { return monotouchAssemblyRoot; }
		}

		/// <summary>
		/// Uses the primary variable when it is set. Otherwise it takes the first non-empty
		/// fallback and cuts it to the bundle path. For example,
		/// "/Applications/Xcode.app/Contents/Developer/Platforms/x" contains
		/// ".app/Contents/Developer" at index 18, and Substring(0, 22) gives
		/// "/Applications/Xcode.app". If the marker is absent or at index 0, it uses
		/// "/Applications/Xcode.app". It throws when none of the variables is set.
		/// </summary>
		static string TryGetXcodeAppRoot (string primaryEnvVar, params string[] fallbackEnvVars)
		{
			var rv = Environment.GetEnvironmentVariable (primaryEnvVar);
			if (!string.IsNullOrEmpty (rv))
				return rv;

			foreach (var envVar in fallbackEnvVars) {
				rv = Environment.GetEnvironmentVariable (envVar);
				if (!string.IsNullOrEmpty (rv)) {
					var idx = rv.IndexOf(".app/Contents/Developer", StringComparison.Ordinal);
					if (idx > 0)
						rv = rv.Substring (0, idx + 4);
					else
						rv = "/Applications/Xcode.app";

					LoggingService.LogWarning("Environment variable '{0}' was not set, defaulting to {1}", primaryEnvVar, rv);
					return rv;
				}
			}

			throw new NotSupportedException ("Cannot auto-detect the current xcode app bundle.");
		}

		/// <summary>
		/// Unlike TryGetXcodeAppRoot, this never throws. It falls back to the given default and
		/// logs a warning.
		/// </summary>
		static string TryGetMonoTouchAssemblyRoot (string primaryEnvVar, string fallbackDefault)
		{
			var rv = Environment.GetEnvironmentVariable (primaryEnvVar);
			if (string.IsNullOrEmpty (rv)) {
				rv = fallbackDefault;
				LoggingService.LogWarning("Environment variable '{0}' was not set, defaulting to {1}", primaryEnvVar, rv);
			}

			return rv;
		}

		#endregion

		#region Scale Factor

		/// <summary>
		/// Has no body. Calling it runs the static constructor if that has not happened yet.
		/// </summary>
		public static void Init() {}

		/// <summary>
		/// Sets scale 1 on tvOS and 2 on other hosts. FORCE_RETINA_QUALITY_FACTOR overrides both,
		/// and because int.Parse throws on a non-integer value, such a value fails the static
		/// constructor.
		/// </summary>
		static void SetScaleFactor()
		{
			var host = PlatformInfo.Host.Name;
			if (host == PlatformName.TvOS) {
				Renderer.ScaleFactor = 1;
			} else {
				Renderer.ScaleFactor = 2;
			}

			if (Environment.GetEnvironmentVariable ("FORCE_RETINA_QUALITY_FACTOR") != null) {
				Renderer.ScaleFactor = int.Parse(Environment.GetEnvironmentVariable("FORCE_RETINA_QUALITY_FACTOR"));
			}

			LoggingService.LogInfo ("Retina scale factor set to: {0}", Renderer.ScaleFactor);
		}

		#endregion

		#region CustomClassManager

		public CustomClassManager CustomClassManager {
			get { return customClassManager; }
			private set { customClassManager = value; }
		}

		/// <summary>
		/// Returns a new parser on each call: WatchKitParser for watchOS and UIKitParser for every
		/// other family.
		/// </summary>
		ServerParser GetServerParser(DeviceFamily family) {
			switch (family) {
			case DeviceFamily.WatchOS:
				return new WatchKitParser();
			default:
				return new UIKitParser();
			}
		}

		#endregion

		#region DesignSession implementation

		public DesignSession Session {
			get { return session; }
			private set { session = value;}
		}

		public ImageResourceManager ImageResources {
			get { return imageResources; }
			private set {imageResources = value;}
		}

		// The size class the designer shows; each document parsed for this session takes it.
		public SizeClass SizeClass { get; set; }

		public ParseContext RootContext {
			get { return rootContext; }
			private set { rootContext = value; }
		}

		#endregion

		#region Assemblies

		/// <summary>
		/// The resolve handler is attached only while this method loads the given resources, and
		/// the finally removes it even if something throws. It lets one resource depend on another
		/// in the same batch. Each resource is loaded on its own, so one failure is logged and the
		/// rest still load.
		/// </summary>
		public void LoadAssemblies(AssemblyResource[] resources)
		{
			// Register an event handler for AssemblyResolve event - we will try to find any missing dll in the list passed from XS
			var nameMap = resources.ToLookup (a => new AssemblyName(a.Name), Comparers.AssemblyName);
			ResolveEventHandler handler = (s, e) => {
				// Use the first assembly from nameMap that could be loaded
				foreach (var candidate in nameMap [new AssemblyName (e.Name)]) {
					LoggingService.LogInfo ("  - Found a candidate to satisfy dependency `{0}'", e.Name);
					try {
						return Assembly.Load (candidate.Content, candidate.Symbols);
					} catch (Exception ex) {
						LoggingService.LogInfo ("  - That candidate failed to load: {0}", ex);
					}
				}
				LoggingService.LogWarning ("  - Could not resolve dependency `{0}'", e.Name);
				return null;
			};
			AppDomain.CurrentDomain.AssemblyResolve += handler;

			try {
				foreach (var r in resources) {
					try {
						LoggingService.LogInfo ("Loading custom control assembly `{0}' ...", r.Name);
						var assembly = Assembly.Load (r.Content, r.Symbols);
						// If GetTypes throws, the catch below skips this whole assembly, including
						// registering its images.
						foreach (var t in assembly.GetTypes ()) {
							// Add returns null for types it does not keep; only the kept ones are
							// logged.
							var info = CustomClassManager.Add (t);
							if (info != null) {
								LoggingService.LogInfo ("    Loaded: {0} / {1}", info.ObjCTypeName, info.Type.FullName);
							}
						}
						ImageResources.RegisterAssembly (assembly);

						LoggingService.LogInfo ("Successfully loaded custom control assembly `{0}'", assembly.FullName);
					} catch (Exception ex) {
						LoggingService.LogError ("Could not load custom control assembly `{0}': {1}", r.Name, ex);
					}
				}
			} finally {
				AppDomain.CurrentDomain.AssemblyResolve -= handler;
			}
		}

		#endregion

		#region Xml parsing and rendering

		/// <summary>
		/// On first access, the window is created and made key and visible.
		/// </summary>
		public static UIWindow ReusableWindow
		{
			get {
				if (reusableWindow == null) {
					reusableWindow = new UIWindow ();
					reusableWindow.MakeKeyAndVisible ();
				}
				return reusableWindow;
			}
		}

		/// <summary>
		/// Clearing rootContext makes LoadXml build a new root context from this document.
		/// </summary>
		public object LoadFullXml(XElement xml, bool freezeMisplacements = false, string[] viewsToHide = null)
		{
			rootContext = null;
			return LoadXml (xml, freezeMisplacements, viewsToHide);
		}

		/// <summary>
		/// Needs rootContext from an earlier full load, because parsing reads its TargetRuntime.
		/// Results are sorted back into input order by finding each result's Element in the xml
		/// array.
		/// </summary>
		public object [] LoadOptimisedXml(XElement [] xml, bool freezeMisplacements = false, string[] viewsToHide = null)
		{

			// Before we make any more layout changes, we need to do an initial pass and register all
			// models. This will ensure that we know the frame of every model, and can free ourselves
			// from parsing order issues. This is necessary for elements whose constraints depend on
			// the layout of other objects.
			IEnumerable<ModelObject> models = xml.Select (e => new Parser ().Parse (e, rootContext.TargetRuntime)).ToArray ();
			foreach (var m in models) {
				rootContext.Storyboard.ReplaceToplevelById (m.Id, m);
			}

			var storyboard = rootContext.Storyboard as Storyboard;
			if (storyboard != null)
				models = models.SortBySegue (storyboard);

			return models.Select (m => (ModelObject) LoadXml (m.Element, freezeMisplacements, viewsToHide))
				.OrderBy (t => Array.IndexOf (xml, t.Element)).ToArray ();
		}

		/// <summary>
		/// Same as the other overload, with misplacement freezing off.
		/// </summary>
		object LoadXml(XElement xml, string[] viewsToHide = null)
		{
			return LoadXml (xml, false, viewsToHide);
		}

		/// <summary>
		/// Parses once. Then, for each proxied view not marked misplaced, it may recompute the
		/// frame from constraints. If any recompute reports a change, the document is parsed once
		/// more in a fresh context. Finally the result is recorded as a top-level object of the
		/// current xib or storyboard.
		/// </summary>
		object LoadXml(XElement xml, bool freezeMisplacements, string[] viewsToHide = null) 
		{
			object result = null;
			ParseContext ctx;
			// A full load makes the root context first; every load, full or not, parses in a context
			// that carries the views to hide.
			if (rootContext == null)
				rootContext = CreateParseContext(xml);
			ctx = new ParseContext (rootContext, xml, viewsToHide: viewsToHide) {
				IsRoot = true
			};

			// Clears the cache so this parse cannot reuse objects from an earlier one.
			ctx.Cache.Clear ();
			result = LoadXmlCore (ctx);

			bool mustReparseFromRoot = false;
			// The parse result must be a ModelObject, because this cast throws otherwise.
			var model = (ModelObject)result;
			var sizeClass = model.CurrentSizeClass;

			foreach (var view in model.WalkChildren ().OfType<ProxiedView> ()) {
				var variation = view.GetVariation (sizeClass);
				// For SizeClass.Any, the view's own element holds the misplaced flag; for other
				// size classes, the variation does, and a view with no variation is never skipped
				// here.
				var element = sizeClass == SizeClass.Any ? view.Element : variation;
				if (element != null && element.AttributeOrDefault ("misplaced", false) == true) {
					continue;
				}

				// With freezing off, a view keeps its frame when the size class is Any or its
				// variation has its own frame. For example, in a compact size class, a view whose
				// variation has no frame goes on to UpdateFrameFromConstraints. With freezing on,
				// every view not marked misplaced is updated.
				if (!freezeMisplacements) {
					if (sizeClass == SizeClass.Any) {
						continue;
					}

					if (variation != null && variation.GetRect("frame") != null) {
						continue;
					}
				}

				mustReparseFromRoot |= view.UpdateFrameFromConstraints ();
			}

			// Only one reparse happens, even if the second parse would move frames again.
			if (mustReparseFromRoot) {
				LoggingService.LogInfo ("Fixing misplaced elements");
				ctx = new ParseContext (rootContext, xml, viewsToHide: viewsToHide) {
					IsRoot = true
				};
				ctx.Cache.Clear ();
				result = LoadXmlCore (ctx);
			}

			var m = result as ModelObject;
			// For a xib, any result other than the document itself replaces its top-level entry by
			// Id. For a storyboard, only a Scene does.
			if ((rootContext.Storyboard is Xib && !(m is IosDocument)) ||
			    (rootContext.Storyboard is Storyboard && m is Scene)) {
				rootContext.Storyboard.ReplaceToplevelById (m.Id, m);
			}

			return result;
		}

		/// <summary>
		/// Builds a fresh base context from documentContext on each call and leaves rootContext
		/// alone. No misplacement pass is run.
		/// </summary>
		public object LoadBatchedXml(XElement documentContext, XElement xml, string[] viewsToHide = null)
		{
			var baseContext = CreateParseContext(documentContext);

			// Misplacement correction doesn't make sense when loading views from multiple sources into a single container
			var ctx = new ParseContext (baseContext, xml, viewsToHide: viewsToHide) {
				IsRoot = true
			};

			ctx.Cache.Clear ();
			object result = LoadXmlCore (ctx);

			var mo = result as ModelObject;
			if (mo != null && mo.Parent == baseContext.Storyboard) {
				// HACK: Unset parent so that views can be rendered outside of the view context.
				mo.Parent = null;
			}
			return result;
		}

		/// <summary>
		/// Image resources are set current before parsing, so lookups during the parse hit this
		/// session's images. A ModelObject set on the context during parsing replaces the parser's
		/// own return value.
		/// </summary>
		object LoadXmlCore(ParseContext ctx) {
			ImageResources.SetCurrent ();
			var resultObject = GetServerParser (ctx.TargetRuntime).Parse (ctx);
			if (ctx.ModelObject != null) {
				resultObject = ctx.ModelObject;
			}

			return resultObject;
		}

		/// <summary>
		/// Images are decoded, scaled to the entry's Size and stored by resource name. An image
		/// that fails to decode or scale is logged and skipped. Font entries are registered as
		/// custom fonts, and other types are ignored.
		/// </summary>
		public void PostResources(params ImageResource[] entries)
		{
			foreach (var e in entries) {
				if (e.Type == ImageResource.ResourceType.Image) {
					var nsData = NSData.FromArray (e.Content);
					var img = UIImage.LoadFromData (nsData);
					if (img == null) {
						LoggingService.LogError("Could not load image resource '{0}'", e.ResourceName);
						continue;
					}

					img = img.Scale (e.Size);
					if (img == null) {
						LoggingService.LogError("Could not scale image resource '{0}' to size '{1}'", e.ResourceName, e.Size);
						continue;
					}
					ImageResources.SetImage (e.ResourceName, img);
				} else if (e.Type == ImageResource.ResourceType.Font) {
					RegisterCustomFont(e.Content, e.ResourceName);
				}
			}
		}

		/// <summary>
		/// The storyboard copies SizeClass here, so changing SizeClass later affects only contexts
		/// created after the change.
		/// </summary>
		ParseContext CreateParseContext(XElement document)
		{
			var ctx = ParseContext.CreateRenderingContext (document, GetServerParser);
			ctx.Controller = this;
			ctx.CustomClassManager = CustomClassManager;
			ctx.Window = ReusableWindow;
			ctx.Storyboard.CurrentSizeClass = SizeClass;
			return ctx;
		}

		#endregion

		#region Global & cached datasources

		/// <summary>
		/// If reading fails, version 0.0 is cached and never retried. With 0.0, FetchExtraDataPack
		/// skips every directory whose minimum version is above 0.0.
		/// </summary>
		public static Version ReadXcodeVersion()
		{
			if (cachedXcodeVersion == null) {
				try {
					cachedXcodeVersion = DesignSession.ReadXcodeVersion (XcodeAppRoot);
				} catch (Exception e) {
					LoggingService.LogError ("Could not parse the Info.plist containing the Xcode version:", e);
					cachedXcodeVersion = new Version (0, 0);
				}
			}

			return cachedXcodeVersion;
		}

		/// <summary>
		/// The argument is only read on the first call; later calls return the cache. Each tuple
		/// gives a minimum Xcode version and a folder under the bundle's Contents. Only that
		/// folder's top-level files are read, minus the excluded extensions, and a folder that does
		/// not exist is logged and skipped.
		/// </summary>
		static DataPackEntry[] FetchExtraDataPack(Tuple<Version, string>[] directories)
		{
			if (cachedDataPack == null) {
				var result = new List<DataPackEntry>();
				var exceptions = new HashSet<string>(new [] { ".pdf", ".nib", ".lproj", ".tiff", ".png", ".icns", string.Empty });
				var xcodeVersion = ReadXcodeVersion();
				foreach (var directory in directories) {
					if (xcodeVersion < directory.Item1)
						continue;
					var path = Path.Combine(XcodeAppRoot, "Contents", directory.Item2);
					if (!Directory.Exists(path)) {
						LoggingService.LogWarning("Error fetching extra data pack from Xcode {0} at ({1})", xcodeVersion, path);
						continue;
					}
					result.AddRange(
						Directory.EnumerateFiles(path)
							.Where(file => !exceptions.Contains(Path.GetExtension(file)))
							.Select(file => new DataPackEntry { Filename = Path.GetFileName(file), Content = File.ReadAllBytes(file) })
					);
				}
				cachedDataPack = result.ToArray();
			}
			return cachedDataPack;
		}

		/// <summary>
		/// The data provider and font each get an extra native retain with no matching release
		/// here, so the native objects stay alive beyond their managed wrappers. A failed
		/// registration returns null only when an error is reported; with no error, it goes on to
		/// build the font info.
		/// </summary>
		static FontLibrary.FontInfo RegisterFontAndGetFontInfo(byte[] data)
		{
			var dataProvider = new CGDataProvider (data, 0, data.Length);
			CGDataProviderRetain(dataProvider.Handle);
			var cgFont = CGFont.CreateFromProvider(dataProvider);
			CGFontRetain(cgFont.Handle);

			NSError error;
			var registered = CTFontManager.RegisterGraphicsFont(cgFont, out error);
			if (!registered && error != null) {
				LoggingService.LogError("Error loading custom font: {0}", error.LocalizedDescription);
				return null;
			}

			var fontInfo = new FontLibrary.FontInfo();
			fontInfo.FontFamily = UIFont.FromName (cgFont.PostScriptName, UIFonts.SystemFontSize)?.FamilyName;
			fontInfo.AvailableStyles = UIFont.FontNamesForFamilyName (fontInfo.FontFamily);
			// The family is looked up by the registered face's own family name first, then by its
			// PostScript name. If neither lookup returns styles, the result is null.
			if (fontInfo.AvailableStyles.Any ())
				return fontInfo;

			fontInfo.AvailableStyles = UIFont.FontNamesForFamilyName (cgFont.PostScriptName);
			if (!fontInfo.AvailableStyles.Any ())
				return null;

			fontInfo.FontFamily = cgFont.PostScriptName;
			return fontInfo;
		}

		[DllImport ("/System/Library/Frameworks/CoreGraphics.framework/CoreGraphics", EntryPoint="CGFontRetain")]
		static extern IntPtr CGFontRetain(IntPtr font);
		[DllImport ("/System/Library/Frameworks/CoreGraphics.framework/CoreGraphics", EntryPoint="CGDataProviderRetain")]
		static extern IntPtr CGDataProviderRetain(IntPtr provider);
		
		/// <summary>
		/// Identifiers are sorted before insertion, and each is stored with its display name from
		/// the system locale.
		/// </summary>
		static SerializableDictionary<string> GetLocaleRegistry()
		{
			if (cachedLocales == null) {
				cachedLocales = new SerializableDictionary<string>();
				var availableLocales = NSLocale.AvailableLocaleIdentifiers;
				Array.Sort(availableLocales);

				foreach (var locale in availableLocales) {
					cachedLocales.Add (locale, NSLocale.SystemLocale.GetIdentifierDisplayName (locale));
				}
			}
			return cachedLocales;
		}

		/// <summary>
		/// Only the name "System" can get more than "Regular". On watchOS, tvOS or iOS 8.2 and
		/// later, it gets the UIFontWeight names, filtered as shown.
		/// </summary>
		string[] GetSystemFontStyles(string name)
		{
			if (name != "System") {
				return new[] { "Regular" };
			}

			if (ServerParser.IsWatchOS || ServerParser.IsTVOS || ServerParser.AtLeastiOS82) {
				return Enum.GetNames (typeof (UIFontWeight)).Except("Bold").ToArray ();
			}

			return new [] { "Regular" };
		}

		FontLibrary.SystemFontInfo CreateSystemFontInfo(string name, UIFont font, DeviceFamily[] devices)
		{
			return new FontLibrary.SystemFontInfo {
				Name = name,
				FontFamily = font.FamilyName,
				FontStyles = GetSystemFontStyles(name),
				SupportedDevices = devices
			};
		}

		// Predefined colors
		static PredefinedColor[] GetDefaultPredefinedColors()
		{
			return new[] {
				PredefinedColor.New(@"darkTextColor", @"Dark text color", UIColorConverter.ColorToString(UIColor.DarkTextColor, true)),
				PredefinedColor.New(@"lightTextColor", @"Light text color", UIColorConverter.ColorToString(UIColor.LightTextColor, true)),
				PredefinedColor.New(@"groupTableViewBackgroundColor", @"Group TableView Background color", UIColorConverter.ColorToString(UIColor.GroupTableViewBackgroundColor, true)),
				PredefinedColor.New(@"tableCellGroupedBackgroundColor", @"Table Cell Grouped Background color", UIColorConverter.ColorToString(UIColor.GroupTableViewBackgroundColor, true)),
				PredefinedColor.New(@"scrollViewTexturedBackgroundColor", @"Scrollview Textured Background color",
				                    UIColorConverter.ColorToString(UIColor.FromRGB(0.43f, 0.44f, 0.47f), false)),
				PredefinedColor.New(@"viewFlipsideBackgroundColor", @"View flipside Background color",
				                    UIColorConverter.ColorToString(UIColor.FromRGB(0.09f, 0.09f, 0.11f), false)),

				PredefinedColor.New(null, @"Black Color", UIColorConverter.ColorToString(UIColor.Black, true)),
				PredefinedColor.New(null, @"Dark Gray Color", UIColorConverter.ColorToString(UIColor.DarkGray, true)),
				PredefinedColor.New(null, @"Light Gray Color", UIColorConverter.ColorToString(UIColor.LightGray, true)),
				PredefinedColor.New(null, @"White Color", UIColorConverter.ColorToString(UIColor.White, true)),
				PredefinedColor.New(null, @"Clear Color", UIColorConverter.ColorToString(UIColor.Clear, true))
			};
		}

		#endregion

		#region Font resources

		static string getFontFamily(FontLibrary.FontInfo f) {
			return f.FontFamily;
		}

		static string getFontFamilyName(FontLibrary.FontInfo font) {
			return font.FontFamily;
		}

		static string identity(string style) {
			return style;
		}

		#endregion

		#region Register custom fonts

		/// <summary>
		/// The font is registered only the first time this name is seen. A later call under the
		/// same name keeps the first font whatever data it brings. The UserFonts update always
		/// runs, and Distinct stops the same entry being added twice. If registration failed, the
		/// FontResources[name] lookup throws, so the catch logs the name a second time and
		/// UserFonts stays unchanged.
		/// </summary>
		void RegisterCustomFont(byte[] data, string name)
		{
			try {
				if (!FontResources.ContainsKey(name)) {
					var info = RegisterFontAndGetFontInfo(data);
					if (info != null) {
						FontBuffers.Add(data);
						FontResources.Add(name, info);
					} else {
						LoggingService.LogError("Custom font '{0}' could not be loaded", name);
					}
				}

				var oldUserFonts = FontLibrary.UserFonts;
				FontLibrary.UserFonts = oldUserFonts.Concat(new [] { FontResources[name] }).Distinct().ToArray();
			} catch {
				LoggingService.LogError("Custom font '{0}' could not be loaded", name);
			}
		}

		#endregion

	}
}
