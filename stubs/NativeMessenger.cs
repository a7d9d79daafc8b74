// Stands in for the native toast plug-in (NativeMessenger), which MainManager imports from
// Anz.Utils and ResultManager from Soltenix.Utils: one class, the toast is printed.
using System;

namespace Anz.Utils
{
	public class NativeMessenger
	{
		protected NativeMessenger ()
		{
		}

		public static void ShowToast (string message)
		{
			Console.WriteLine ("[Toast] " + message);
		}
	}
}

namespace Soltenix.Utils
{
	/// <summary>
	/// The same toast under the other namespace.
	/// </summary>
	public class NativeMessenger : Anz.Utils.NativeMessenger
	{
		private NativeMessenger ()
		{
		}
	}
}
