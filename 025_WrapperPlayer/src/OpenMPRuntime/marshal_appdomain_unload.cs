using System;
using System.Collections;
using System.Runtime.CompilerServices;
using System.Runtime.ConstrainedExecution;
using System.Runtime.Serialization;
using System.Security;
using System.Threading;

namespace OpenMPRuntime
{
	/// <summary>
	/// This is a stack of handlers run on DomainUnload or ProcessExit. The single instance is built
	/// by the static constructor.
	/// </summary>
	internal class ModuleUninitializer : Stack
	{
		private static object _lock;
		internal static ModuleUninitializer _ModuleUninitializer;

		/// <summary>
		/// Add a System.EventHandler to the static collection to hook into the 
		/// event triggered from the AppDomain.DomainUnload event or the
		/// AppDomain.ProcessExit event.
		/// </summary>
		/// <param name="handler">
		/// The method to invoke from the event.
		/// </param>
		[SecuritySafeCritical]
		internal void AddHandler(EventHandler handler)
		{
			bool lockTaken = false;

			RuntimeHelpers.PrepareConstrainedRegions();
			try
			{
				// The lock is entered inside the try with a flag, so finally releases it only if
				// it was taken.
				Monitor.Enter(_lock, ref lockTaken);
				// Preparing the delegate now lets it run in the constrained region at unload
				// without further preparation.
				RuntimeHelpers.PrepareDelegate(handler);
				// This is ok since the lock is taken
				Push(handler);
			}
			finally
			{
				if (lockTaken)
					Monitor.Exit(_lock);
			}
		}

		[SecurityCritical]
		static ModuleUninitializer()
		{
			// _lock must exist before the instance, because the instance's methods lock on it.
			_lock = new object();
			_ModuleUninitializer = new ModuleUninitializer();
		}

		[SecuritySafeCritical]
		private ModuleUninitializer()
		{
			EventHandler handler = new EventHandler(SingletonDomainUnload);
			AppDomain.CurrentDomain.DomainUnload += handler;
			AppDomain.CurrentDomain.ProcessExit += handler;
		}

		[SecurityCritical]
		[PrePrepareMethod]
		private void SingletonDomainUnload(object source, EventArgs arguments)
		{
			bool lockTaken = false;

			RuntimeHelpers.PrepareConstrainedRegions();
			try
			{
				Monitor.Enter(_lock, ref lockTaken);
				// A Stack enumerates newest first, so handlers run in the reverse order of
				// AddHandler.
				foreach (EventHandler handler in this)
				{
					// Error handling in this code will terminate app domain.
					// That is what we want to do when intialization of another AD fails.
					handler(source, arguments);
				}
			}
			finally
			{
				if (lockTaken)
					Monitor.Exit(_lock);
			}
		}
	}

	[Serializable]
	internal class OpenMPWithMultipleAppdomainsException : Exception
	{
		protected OpenMPWithMultipleAppdomainsException(SerializationInfo info, StreamingContext context)
			: base(info, context) {}

		public OpenMPWithMultipleAppdomainsException(){}
	}
}
