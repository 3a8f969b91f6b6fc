// Stand-in for the iOS MapKit binding: the map view, which the designer shows as a placeholder.
using System;
using MonoTouch.UIKit;

namespace MonoTouch.MapKit
{
	public class MKMapView : UIView
	{
		public MKMapView ()
		{
		}

		public MKMapView (IntPtr handle) : base (handle)
		{
		}
	}
}
