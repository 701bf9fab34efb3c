/*
 * Shows and hides the Windows touch keyboard. An attached property hooks a left-button press
 * handler on a Control, and presses coming from a stylus or touch start the keyboard unless it is
 * already visible. Visibility is found in up to three steps: the input pane's screen location
 * through COM on builds above 10.0.14393, then a search for the text input window, then the style
 * bits of the keyboard's main window. Opening toggles the keyboard through COM when the build
 * allows it and its process runs, and otherwise launches TabTip.exe on a worker thread.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Teaching.Core.Util;
using Win32Api;
using Point = System.Windows.Point;

namespace Teaching.Core.Helpers
{
	/// <summary>
	/// <see cref="https://stackoverflow.com/questions/38302785/start-screen-keyboard-on-windows-10/38303412"/>
	/// </summary>
	public static partial class ScreenKeyboardHelper
	{
		/// <summary>
		/// 是否要显示屏幕键盘
		/// </summary>
		public static readonly DependencyProperty IsOpenScreenKeyboardProperty =
			DependencyProperty.RegisterAttached("IsOpenScreenKeyboard", typeof(bool), typeof(ScreenKeyboardHelper),
				new PropertyMetadata(false, OnIsOpenScreenKeyboardChangedCallback));

		/// <summary>
		/// Builds from this version on use the COM toggle, while IsKeyboardVisible treats it as a
		/// strict lower bound for the location check.
		/// </summary>
		private static readonly Version Version_10_0_14393 = new Version(10, 0, 14393, 0);

		/// <summary>
		/// Window class names and caption passed to FindWindow and FindWindowEx to locate the
		/// keyboard's windows.
		/// </summary>
		private const string KeyboardWindowClass = "IPTip_Main_Window";
		private const string WindowParentClass = "ApplicationFrameWindow";
		private const string WindowClass = "Windows.UI.Core.CoreWindow";
		private const string WindowCaption = "Microsoft Text Input Application";

		public static bool GetIsOpenScreenKeyboard(Control control) => (bool)control.GetValue(IsOpenScreenKeyboardProperty);

		public static void SetIsOpenScreenKeyboard(Control control, bool isOpenScreenKeyboard) => control.SetValue(IsOpenScreenKeyboardProperty, isOpenScreenKeyboard);

		private static void OnIsOpenScreenKeyboardChangedCallback(DependencyObject d,
			DependencyPropertyChangedEventArgs e)
		{
			if (d is Control control)
			{
				if ((bool)e.NewValue)
				{
					control.PreviewMouseLeftButtonDown += Control_PreviewMouseLeftButtonDown;
				}
				else
				{
					control.PreviewMouseLeftButtonDown -= Control_PreviewMouseLeftButtonDown;
				}
			}
		}

		/// <summary>
		/// 启动屏幕键盘
		/// </summary>
		private static void Control_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			// Only stylus and touch presses carry a StylusDevice, so ordinary mouse clicks never
			// open the keyboard.
			if (e.StylusDevice != null)
			{
				try
				{
					StartScreenKeyboard();
				}
				catch (Exception ex)
				{
					// Failures are logged here instead of being thrown out of the input handler.
					Log.Error(ex.Message, ex);
				}
			}
		}
		#region 兼容低版本的判断当前键盘是否启动

		public static bool IsKeyboardVisible
		{
			get
			{
				// At exactly build 14393 this check is skipped although IsComUsable is true, and
				// detection starts with the window search.
				if (Environment.OSVersion.Version > Version_10_0_14393)
				{
					var isOpenByLocation = GetIsOpenByLocation();
					if (isOpenByLocation != null)
					{
						return isOpenByLocation.Value;
					}
				}
				// A null from either check means the state is unknown, and the next, older check
				// decides.
				var isOpen = GetIsOpenKeyboardWindow();
				if (isOpen != null)
				{
					return isOpen.Value;
				}
				return GetIsOpenLegacy();
			}
		}

		/// <summary>
		/// 屏幕键盘软件是否支持COM的方式调用
		/// </summary>
		public static bool IsComUsable => Environment.OSVersion.Version >= Version_10_0_14393;

		#endregion

		/// <summary>
		/// 启动屏幕键盘
		/// </summary>
		public static void StartScreenKeyboard()
		{
			Log.Info($"IsKeyboardVisible:{IsKeyboardVisible}");
			if (IsKeyboardVisible)
			{
				return;
			}
			OpenScreenKeyboard();
		}

		/// <summary>
		/// 隐藏屏幕键盘
		/// </summary>
		public static void HideScreenKeyboard()
		{
			// Nothing happens when no keyboard is detected, which matters on the COM path because
			// the toggle would open a closed keyboard.
			if (IsKeyboardVisible)
			{
				if (IsComUsable)
				{
					// The COM call toggles, so with the keyboard visible it closes it.
					OpenScreenKeyboardUseCOM();
				}
				else
				{
					var param = new IntPtr(0xf060); // WM_SYSCOMMAND + SC_CLOSE
					var hKb = FindTipMainWindow();
					if (hKb == IntPtr.Zero)
					{
						return;
					}
					// PostMessage queues the close command without waiting for the keyboard window
					// to handle it.
					User32.PostMessage(hKb, (uint)User32.WM.WM_SYSCOMMAND, param, IntPtr.Zero);
				}
			}
		}

		private static void OpenScreenKeyboard()
		{
			Log.Info($"OSVersion:{Environment.OSVersion.Version}");
			Log.Info($"isNeedCOM:{IsComUsable}");
			if (IsComUsable)
			{
				// Windows 10 version 1607 以及往后的版本支持COM调用
				var process = Process.GetProcessesByName("TabTip");
				// With no TabTip process the COM toggle is not tried, and starting the executable
				// is relied on to bring up the keyboard.
				if (process.Length == 0)
				{
					Log.Info("不存在TabTip进程，先启动进程");
					// Task.Run keeps the process start off the calling thread, so its exceptions
					// stay in the task and are not caught by the press handler.
					Task.Run(() => StartTabTipProcess());
				}
				else
				{
					OpenScreenKeyboardUseCOM();
				}
			}
			else
			{
				Task.Run(() => StartTabTipProcess());
			}
		}

		/// <summary>
		/// 执行TabTip.exe文件
		/// </summary>
		private static void StartTabTipProcess()
		{
			var tabTipPath = GetTabTipExePath();
			Log.Info("tabTipPath:" + tabTipPath);
			// A missing executable is skipped with only the path logged.
			if (File.Exists(tabTipPath))
			{
				Process.Start(new ProcessStartInfo
				{
					FileName = tabTipPath,
					UseShellExecute = true,
					CreateNoWindow = true
				});
			}
		}

		/// <summary>
		/// 开启屏幕键盘（需要WIN10支持）
		/// </summary>
		private static void OpenScreenKeyboardUseCOM()
		{
			Log.Info($"OpenScreenKeyboardUseCOM");
			try
			{
				var uiHostNoLaunch = new UIHostNoLaunch();
				(uiHostNoLaunch as ITipInvocation)?.Toggle(User32.GetDesktopWindow());
				// The COM object is released right after its single call, so each open creates a
				// new one.
				Marshal.ReleaseComObject(uiHostNoLaunch);
			}
			catch (Exception e)
			{
				Log.Error("OpenScreenKeyboardUseCOM:" + e.Message, e);
			}
		}

		private static bool? GetIsOpenKeyboardWindow()
		{
			// A top-level window with this class and caption is read as a closed keyboard.
			if (User32.FindWindowEx(IntPtr.Zero, IntPtr.Zero, WindowClass, WindowCaption) != IntPtr.Zero)
			{
				Log.Info("there is a top-level window - the keyboard is closed");
				return false;
			}

			// Only the first top-level window of the frame class is searched, so a keyboard hosted
			// in a later such window is reported as unknown.
			var parent = User32.FindWindowEx(IntPtr.Zero, IntPtr.Zero, WindowParentClass, null);
			if (parent == IntPtr.Zero)
			{
				Log.Info("no more windows, keyboard state is unknown");
				return null;
			}

			if (User32.FindWindowEx(parent, IntPtr.Zero, WindowClass, WindowCaption) != IntPtr.Zero)
			{
				Log.Info("it's a child of a WindowParentClass window - the keyboard is open");
				return true;
			}
			else
			{
				Log.Info("keyboard state is unknown");
				return null;
			}
		}

		private static bool GetIsOpenLegacy()
		{
			var tipWindow = FindTipMainWindow();
			if (tipWindow == IntPtr.Zero)
			{
				Log.Info("not find tipWindow");
				return false;
			}
			const int GWL_STYLE = -16;
			// GWL_STYLE selects the window style, which is narrowed to int before the flag checks.
			var style = (Win32Api.WindowStyles)(int)User32.GetWindowLongPtr(tipWindow, GWL_STYLE);
			// The keyboard counts as open only when all three flags are set and the disabled flag
			// is clear.
			var result = style.HasFlag(Win32Api.WindowStyles.WS_CLIPSIBLINGS)
				&& style.HasFlag(Win32Api.WindowStyles.WS_VISIBLE)
				&& style.HasFlag(Win32Api.WindowStyles.WS_POPUP)
				&& !style.HasFlag(Win32Api.WindowStyles.WS_DISABLED);
			Log.Info($"tipWindow isVisible：{result}");
			return result;
		}

		private static bool? GetIsOpenByLocation()
		{
			try
			{
				var framewirkInputPane = new FrameworkInputPane();
				((IFrameworkInputPane)framewirkInputPane).Location(out var rect);
				// A pane with zero width and zero height is taken as hidden; any exception, such
				// as an unavailable COM class, returns null so the caller falls back to the window
				// checks.
				return rect.Width != 0 || rect.Height != 0;
			}
			catch (Exception e)
			{
				Log.Error(e.Message, e);
				return null;
			}
		}

		/// <summary>
		/// 获取TabTip.exe路径
		/// </summary>
		private static string GetTabTipExePath()
		{
			var commonProgramFiles = Environment.GetFolderPath(Environment.SpecialFolder.CommonProgramFiles);
			// A 32-bit process on 64-bit Windows gets the x86 common files folder, so ...\Program
			// Files (x86)\Common Files becomes ...\Program Files\Common Files\microsoft
			// shared\ink\TabTip.exe; the match is case-sensitive.
			if (commonProgramFiles.Contains("Program Files (x86)"))
			{
				commonProgramFiles = commonProgramFiles.Replace("Program Files (x86)", "Program Files");
			}
			return Path.Combine(commonProgramFiles, "microsoft shared\\ink\\TabTip.exe");
		}

		private static IntPtr FindTipMainWindow()
		{
			// Only the class name is matched, and a zero handle means no keyboard window was
			// found.
			return User32.FindWindow(KeyboardWindowClass, null);
		}

		/// <summary>
		/// COM interface whose Toggle flips the keyboard between shown and hidden; it is called
		/// only from OpenScreenKeyboardUseCOM.
		/// </summary>
		[ComImport]
		[Guid("37c994e7-432b-4834-a2f7-dce1f13b834b")]
		[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
		private interface ITipInvocation
		{
			void Toggle(IntPtr hwnd);
		}

		/// <summary>
		/// Input pane interface of which this class calls only Location; PreserveSig makes each
		/// method return its HRESULT as an int instead of throwing.
		/// </summary>
		[ComImport]
		[Guid("5752238B-24F0-495A-82F1-2FD593056796")]
		[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
		[SuppressUnmanagedCodeSecurity]
		public interface IFrameworkInputPane
		{
			[MethodImpl(MethodImplOptions.PreserveSig)]
			int Advise(
				[In, MarshalAs(UnmanagedType.IUnknown)] object pWindow,
				[In, MarshalAs(UnmanagedType.IUnknown)] object pHandler, out int pdwCookie);

			[MethodImpl(MethodImplOptions.PreserveSig)]
			int AdviseWithHWND(
				[In] IntPtr hwnd,
				[In, MarshalAs(UnmanagedType.IUnknown)] object pHandler, out int pdwCookie);

			[MethodImpl(MethodImplOptions.PreserveSig)]
			int Unadvise(int pdwCookie);

			[MethodImpl(MethodImplOptions.PreserveSig)]
			int Location(out Rectangle prcInputPaneScreenLocation);
		}
	}
}
