/*
 * Done throws SkipAwakeStatic whenever the static_awake_initialization setting is off. That
 * exception reports empty stack trace, source and help link, plus a fixed message.
 */
using System;

namespace OBTAVEL
{
	public static class AwakeStatic
	{
		public static void Done(Type target)
		{
			if(!OBTAVELSettings.settings.static_awake_initialization)
				throw new SkipAwakeStatic();
		}

		internal class SkipAwakeStatic : Exception
		{
			public override string StackTrace
			{
				get { return string.Empty; }
			}

			public override string Source
			{
				get { return string.Empty; }
				set { }
			}

			public override string HelpLink
			{
				get { return string.Empty; }
				set { }
			}

			public override string Message
			{
				get { return "by OBTAVEL Settings."; }
			}
		}
	}
}
