/*
 * A UIElementCollection that passes its visual and logical parents to the base collection and
 * keeps the change handler supplied by its creator.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace Teaching.MathematicalTools.Model.MivevoGeometry.Geometry3D.Framework
{
	internal class NotificationUIElementCollection : UIElementCollection
	{
		private readonly EventHandler _onChanged;
		public NotificationUIElementCollection(
			UIElement visualParent, FrameworkElement logicalParent, EventHandler onChanged) :
			base(visualParent, logicalParent)
		{
			_onChanged = onChanged;
		}
	}
}
