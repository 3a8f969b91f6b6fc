using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using MonoTouch.ObjCRuntime;

namespace MonoTouch.Design
{
	/// <summary>
	/// Finds the constraints UIKit reported as unsatisfiable in what was written to standard
	/// error, and marks their models as conflicting. From the first matcher on, the program keeps
	/// a copy of what goes to Console.Error.
	/// </summary>
	public class ConstraintModelMatcher
	{
		const string ReportStart = "Unable to simultaneously satisfy constraints.";
		static readonly Regex ConstraintDescription = new Regex (@"<NSLayoutConstraint:0x([0-9A-Fa-f]+)");
		static readonly object sync = new object ();
		static ErrorCopy errorCopy;

		readonly HashSet<IntPtr> conflicting = new HashSet<IntPtr> ();

		public ConstraintModelMatcher ()
		{
			lock (sync) {
				if (errorCopy == null) {
					errorCopy = new ErrorCopy (Console.Error);
					Console.SetError (errorCopy);
				}
			}
			// What was written before this matcher is not its business.
			errorCopy.Take ();
		}

		/// <summary>
		/// Reads what was written to standard error since the last read and collects the handles
		/// of the constraints each "Unable to simultaneously satisfy constraints." report names.
		/// </summary>
		public void ParseLogsIfNecessary ()
		{
			var text = errorCopy.Take ();
			var start = text.IndexOf (ReportStart, StringComparison.Ordinal);
			if (start < 0)
				return;
			foreach (Match match in ConstraintDescription.Matches (text, start))
				conflicting.Add (new IntPtr (long.Parse (match.Groups [1].Value, NumberStyles.HexNumber, CultureInfo.InvariantCulture)));
		}

		/// <summary>
		/// Marks each constraint of the model's tree whose native constraint was reported.
		/// </summary>
		public void MatchConflictsWithModel (ModelObject model)
		{
			if (model == null)
				return;
			var view = model as ProxiedView;
			if (view != null) {
				foreach (var constraint in view.Constraints) {
					var native = constraint.ProxiedObject as INativeObject;
					constraint.Conflicting = native != null && conflicting.Contains (native.Handle);
				}
			}
			foreach (var child in model.Children)
				MatchConflictsWithModel (child);
		}

		/// <summary>
		/// Passes everything on to the original writer and keeps a copy until it is taken.
		/// </summary>
		sealed class ErrorCopy : TextWriter
		{
			readonly TextWriter inner;
			readonly StringBuilder copy = new StringBuilder ();

			public ErrorCopy (TextWriter inner)
			{
				this.inner = inner;
			}

			public override Encoding Encoding {
				get { return inner.Encoding; }
			}

			public override void Write (char value)
			{
				inner.Write (value);
				lock (copy)
					copy.Append (value);
			}

			public override void Write (string value)
			{
				inner.Write (value);
				lock (copy)
					copy.Append (value);
			}

			public override void Write (char[] buffer, int index, int count)
			{
				inner.Write (buffer, index, count);
				lock (copy)
					copy.Append (buffer, index, count);
			}

			public override void Flush ()
			{
				inner.Flush ();
			}

			public string Take ()
			{
				lock (copy) {
					var text = copy.ToString ();
					copy.Clear ();
					return text;
				}
			}
		}
	}
}
