/*
 * Decides whether a rotation centre is shown: a value set through SetVisible overrides the host's
 * default, and IsSetByUser records whether that value came from the user.
 */
using System;

namespace Teaching.MathematicalTools.Model.MivevoGeometry.Geometry3D.Framework
{
	/// <summary>描述元素的旋转中心信息。</summary>
	internal class RotationCenterInfo : IRotationCenterInfo
	{
		private readonly IDefaultRotationInfoHost _defaultHost;
		/// <summary>
		/// Null until SetVisible is first called; while it is null, IsVisible follows the host's
		/// IsVisibleByDefault.
		/// </summary>
		private bool? _isVisible;

		internal bool IsSetByUser { get; private set; }

		/// <summary>获取一个值，表明是否显示旋转中心。</summary>
		public bool IsVisible { get { return _isVisible ?? _defaultHost.IsVisibleByDefault; } }

		internal RotationCenterInfo(IDefaultRotationInfoHost defaultHost)
		{
			if (defaultHost == null)
			{
				throw new ArgumentNullException(nameof(defaultHost));
			}
			_defaultHost = defaultHost;
		}

		public void SetVisible(bool isVisible, bool isSetByUser)
		{
			_isVisible = isVisible;
			IsSetByUser = isSetByUser;
		}
	}
}
