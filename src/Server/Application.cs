/*
 * Entry point of the design server. It reads the VIEW_AS environment variable to pick a view mode,
 * prepares that mode and then starts UIKit with the "AppDelegate" class.
 */
using System;
using MonoTouch.UIKit;
using Xamarin.Designer;
using MonoTouch.CoreAnimation;
using MonoTouch.CoreGraphics;
using MonoTouch.Foundation;
using MonoTouch.ObjCRuntime;

namespace MonoTouch.Design.Server
{
	public static class Application
	{
		static void Main (string [] args)
		{
			ViewAs viewAs;
			// Matching ignores case; if the variable is missing or does not parse, viewAs keeps
			// the enum's default value.
			Enum.TryParse (Environment.GetEnvironmentVariable ("VIEW_AS"), true, out viewAs);
			switch (viewAs) {
			case ViewAs.LegacyUI:
				NativeExtensions.ApplicationUsesLegacyUI = true;
				break;
			case ViewAs.Carousel:
				Dlfcn.dlopen ("/System/Library/PrivateFrameworks/CarouselUIServices.framework/CarouselUIServices", 0);
				break;
			}

			UIApplication.Main (args, null, "AppDelegate");
		}
	}
}
