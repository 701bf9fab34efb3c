/*
 * Moves strings between native and managed memory. marshal_context copies ANSI C strings into
 * managed strings. On Dispose it disposes whatever IDisposable items are in its clean-up list.
 * Each holder class owns one unmanaged buffer and frees it on Dispose, or from its finalizer if
 * Dispose was never called. The _Needs_Context flags mark, per node type, whether a context is
 * needed.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace msclr.interop
{
	internal class context_node_base
	{
		public static bool _Needs_Context = true;
	}

	internal class marshal_context : IDisposable
	{
		internal readonly LinkedList<object> _clean_up_list = new LinkedList<object>();

		public marshal_context()
		{
		}

		private void CleanUp()
		{
			// Only items that implement IDisposable are disposed. Other items are skipped.
			foreach (object item in this._clean_up_list)
			{
				IDisposable disposable = item as IDisposable;

				if (disposable != null)
					disposable.Dispose();
			}
		}

		protected virtual void Dispose(bool disposing)
		{
			if (disposing)
				this.CleanUp();
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Dereferences _from to get the C string pointer, then copies bytes up to the first NUL
		/// using the system ANSI code page. A null inner pointer yields null.
		/// </summary>
		public unsafe string ConvertFromNative(sbyte** _from)
		{
			return Marshal.PtrToStringAnsi(new IntPtr(*_from));
		}

		public class PlainContextNode
		{
		}

		public class StringMarshaller
		{
			public static unsafe string marshal_as(sbyte** _from, LinkedList<object> _clean_up_list)
			{
				return Marshal.PtrToStringAnsi(new IntPtr(*_from));
			}
		}
	}

	internal class NativeBufferHolder : context_node_base, IDisposable
	{
		private unsafe sbyte* _ptr;

		~NativeBufferHolder()
		{
			Dispose(false);
		}

		/// <summary>
		/// The dispose path and the finalize path release the buffer the same way.
		/// </summary>
		private unsafe void ReleaseOnDispose()
		{
			NativeMethods.DeleteArray(_ptr);
		}

		private unsafe void ReleaseOnFinalize()
		{
			NativeMethods.DeleteArray(_ptr);
		}

		protected virtual void Dispose(bool disposing)
		{
			if (disposing)
				ReleaseOnDispose();
			else
				ReleaseOnFinalize();
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}
	}

	internal class UnmanagedStringHolder : context_node_base, IDisposable
	{
		private IntPtr _ip;

		/// <summary>
		/// Allocates a NUL-terminated UTF-16 copy in the global heap and writes its address into
		/// *_to_object. The holder owns that memory, so the pointer stays valid only until it is
		/// disposed or finalized.
		/// </summary>
		public unsafe UnmanagedStringHolder(char** _to_object, string _from_object)
		{
			IntPtr ip = Marshal.StringToHGlobalUni(_from_object);
			_ip = ip;
			*_to_object = (char*)_ip.ToPointer();
		}

		~UnmanagedStringHolder()
		{
			Dispose(false);
		}

		private void ReleaseOnDispose()
		{
			FreeString();
		}

		private void FreeString()
		{
			// The zero check skips freeing when no buffer is held.
			if (_ip != IntPtr.Zero)
				Marshal.FreeHGlobal(_ip);
		}

		protected virtual void Dispose(bool disposing)
		{
			if (disposing)
				ReleaseOnDispose();
			else
				FreeString();
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}
	}

	internal class NoContextNode : context_node_base
	{
		/// <summary>
		/// The new keyword hides the base field rather than changing it, so code reading
		/// context_node_base._Needs_Context still sees true.
		/// </summary>
		public new static bool _Needs_Context = false;
	}

	internal class NoContextRootNode : context_node_base
	{
		public new static bool _Needs_Context = false;
	}
}
