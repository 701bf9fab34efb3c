using JalleRen.Core.Util;

namespace JalleRen.Core.Helpers
{
	/// <summary>
	/// 启动系统默认浏览器相关
	/// </summary>
	public static class WebBrowserHelper
	{
		/// <summary>
		/// 打开浏览器
		/// </summary>
		/// <param name="url">地址</param>
		public static void OpenWebBrowser(string url)
		{
			// Null, empty and whitespace-only addresses are ignored.
			if (string.IsNullOrWhiteSpace(url))
				return;
			// 如果开头字符串不能包含 http或https的，则增加http
			if (!url.StartsWith("http://", true, null) && !url.StartsWith("https://", true, null))
			{
				url = "http://" + url;
			}
			ProcessUtil.AsyncRunApp(url, "", "", true);
		}
	}
}
