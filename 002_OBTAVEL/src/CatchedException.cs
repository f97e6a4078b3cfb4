using System;

namespace OBTAVEL {
	/// <summary>
	/// Generalized exception. Use it for throw exception with prefix. 
	/// </summary>
	public class CatchedException : Exception {
		Exception e;

		/// <summary>
		/// message for inherit exceprions
		/// </summary>
		/// <param name="prefix">Prefix.</param>
		/// <param name="e">The inherit exception.</param>
		public CatchedException(string prefix, Exception e) : base(prefix + " " + e.GetType().Name + " - " + e.Message) {
			this.e = e;
		}

		public override string StackTrace {
			// The stack trace comes from the wrapped exception, with "^^^" marking where the
			// wrapper sits.
			get { return e.StackTrace + "\n^^^"; }
		}
		public override string Source {
			get { return e.Source; }
			set { e.Source = value; }
		}
		public override System.Collections.IDictionary Data {
			get { return e.Data; }
		}
	}
}
