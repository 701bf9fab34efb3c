/*
 * Raises one element to the top of the z-order within a set of siblings and keeps the others in
 * their relative order: each element above it moves down by one, and it takes the old highest
 * ZIndex.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using JalleRen.Core.Extensions;

namespace JalleRen.Core.Util;

/// <summary>
///  操作画布中的多个元素的z轴呈现顺序
/// </summary>
public class ElementLevel
{
    /// <summary>
    /// 把元素置于顶端
    /// </summary>
    /// <param name="element">要置于顶端的元素</param>
    /// <param name="elements">元素所在的元素集合</param>
    public static void BringElementToFront(UIElement element, IEnumerable<UIElement> elements)
    {
        if (element == null)
        {
            throw new ArgumentNullException(nameof(element));
        }

        if (elements.IsNullOrEmpty())
        {
            throw new ArgumentException("elements 为 null 或不包含任何元素");
        }

        // For example, if the element has ZIndex 1 and the others have 2 and 3, the max is 3. The
        // others become 1 and 2 and the element becomes 3. If the element already holds the max,
        // nothing changes.
        int maxZIndex = GetMaxZIndex(elements);
        int currentZIndex = Panel.GetZIndex(element);
        if (currentZIndex != maxZIndex)
        {
            var lowerZIndexElements = elements.Where(a => Panel.GetZIndex(a) > currentZIndex);
            // The query is deferred and runs again on each ElementAt call. A lowered element may
            // drop out of the filter, so walking from the last index keeps the positions still to
            // be visited unchanged.
            for (int i = lowerZIndexElements.Count() - 1; i >= 0; i--)
            {
                Panel.SetZIndex(lowerZIndexElements.ElementAt(i), Panel.GetZIndex(lowerZIndexElements.ElementAt(i)) - 1);
            }

            Panel.SetZIndex(element, maxZIndex);
        }
    }

    /// <summary>
    /// 获取最大的 ZIndex 值
    /// </summary>
    /// <param name="elements">包含布局舞台的所有子元素</param>
    private static int GetMaxZIndex(IEnumerable<UIElement> elements)
    {
        return elements.Max(element => Panel.GetZIndex(element));
    }
}
