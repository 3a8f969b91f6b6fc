using System;

namespace Xamarin.Interface.Model
{
	/// <summary>
	/// The folders under Xcode.app/Contents that hold designer data, each with the lowest Xcode
	/// version that has it.
	/// </summary>
	public static class DataPack
	{
		public static readonly Tuple<Version, string>[] IosDesignerData = {
			Tuple.Create (new Version (7, 0), "Resources/DesignerData"),
			Tuple.Create (new Version (8, 0), "Resources/DesignerData-8.0"),
		};
	}
}
