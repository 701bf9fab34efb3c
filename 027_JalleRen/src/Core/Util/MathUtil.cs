/*
 * Geometry helpers for WPF Point and Rect values, plus a shuffled index list, a generic maximum
 * and away-from-zero rounding. Only UnionRect uses the private IsValidRect.
 */
using System;
using System.Collections.Generic;
using System.Windows;


namespace JalleRen.Core.Util;

public static class MathUtil
{
    public static double Pow2(double val)
    {
        return Math.Pow(val, 2);
    }

    public static double GetWidth(Point pt1, Point pt2)
    {
        // Equals the absolute difference of the X values, whatever the order of the points.
        return Math.Max(pt1.X, pt2.X) - Math.Min(pt1.X, pt2.X);
    }

    public static double GetHeight(Point pt1, Point pt2)
    {
        return Math.Max(pt1.Y, pt2.Y) - Math.Min(pt1.Y, pt2.Y);
    }

    /// <summary>
    /// 计算两点之间的距离
    /// </summary>
    /// <param name="pt1"></param>
    /// <param name="pt2"></param>
    /// <returns></returns>
    public static double Distance(Point pt1, Point pt2)
    {
        return Math.Sqrt(Pow2(pt2.X - pt1.X) + Pow2((pt2.Y - pt1.Y)));
    }

    /// <summary>
    /// 旋转
    /// </summary>
    /// <param name="a"></param>
    /// <param name="pt"></param>
    /// <returns></returns>
    public static Point Rotate(double a, Point pt)
    {
        // Rotates about the origin by a radians, counterclockwise with the y-axis pointing up. For
        // example, (1,0) with a = π/2 gives about (0,1). In WPF's y-down space this looks
        // clockwise.
        return new Point(pt.X * Math.Cos(a) - pt.Y * Math.Sin(a),
            pt.X * Math.Sin(a) + pt.Y * Math.Cos(a));
    }

    public static Rect UnionRect(Rect rc1, Rect rc2)
    {
        // A rectangle that is empty or has no positive width and height is ignored, so the union
        // is the other rectangle.
        if (!IsValidRect(rc1) && IsValidRect(rc2))
            return rc2;
        if (IsValidRect(rc1) && !IsValidRect(rc2))
            return rc1;
        if (!IsValidRect(rc1) && !IsValidRect(rc2))
            return Rect.Empty;

        // For example, (0,0,2,2) and (1,1,3,3) give left 0, top 0, right 4 and bottom 4, so the
        // result is (0,0,4,4).
        double l = Math.Min(rc1.Left, rc2.Left);
        double t = Math.Min(rc1.Top, rc2.Top);
        double r = Math.Max(rc1.Right, rc2.Right);
        double b = Math.Max(rc1.Bottom, rc2.Bottom);

        return new Rect(l, t, r - l, b - t);
    }

    public static Rect PutCenter(double w, double h, Rect dst) //缩放到中心
    {
        double wFactor = dst.Width / w;
        double hFactor = dst.Height / h;
        // The smaller factor fits all of w×h inside dst and keeps its aspect ratio. For example,
        // 200×100 into (0,0,100,100) gives factor 0.5, size 100×50, placed at (0,25).
        double factor = Math.Min(wFactor, hFactor);
        double wNew = factor * w;
        double hNew = factor * h;
        return new Rect(dst.Left + (dst.Width - wNew) / 2, dst.Top + (dst.Height - hNew) / 2, wNew, hNew);
    }

    public static Point GetTopLeft(Point pt1, Point pt2) //获取左上角
    {
        Rect rt = new Rect(pt1, pt2);
        return rt.TopLeft;
    }

    public static Point GetBottomRight(Point pt1, Point pt2)
    {
        Rect rt = new Rect(pt1, pt2);
        return rt.BottomRight;
    }

    /// <summary>
    /// 判断两矩形是否相交
    /// </summary>
    /// <param name="rc1"></param>
    /// <param name="rc2"></param>
    /// <returns></returns>
    public static bool IsIntersect(Rect rc1, Rect rc2)
    {
        //两个任意图形不相交的情况有四种(他们的补集就是相交的情况)
        if (rc1.Right < rc2.Left || rc2.Right < rc1.Left || rc1.Bottom < rc2.Top || rc2.Bottom < rc1.Top)
        {
            return false;
        }

        // This is also reached when edges only touch, because the tests above are strict. A right
        // edge at 5 and a left edge at 5 count as intersecting.
        return true;
    }

    /// <summary>
    /// 三角形计算距离
    /// </summary>
    /// <param name="pt"></param>
    /// <param name="pt1"></param>
    /// <param name="pt2"></param>
    /// <returns></returns>
    public static double CalculateDistance(Point pt, Point pt1, Point pt2)
    {
        Vector vec1 = Point.Subtract(pt2, pt1); //底边长度
        Vector vec2 = Point.Subtract(pt, pt1);
        Vector vec3 = Point.Subtract(pt, pt2); //两个直角边，海伦公式
        // d is the half perimeter and the root is the triangle's area. Twice the area over the
        // base length is the distance from pt to the line through pt1 and pt2. For example, pt1
        // (0,0), pt2 (4,0) and pt (1,3) give area 6 and distance 2·6/4 = 3.
        double d = (vec1.Length + vec2.Length + vec3.Length) / 2;
        return Math.Sqrt(d * (d - vec1.Length) * (d - vec2.Length) * (d - vec3.Length)) * 2 / vec1.Length;
    }

    /// <summary>
    /// 获取自然数，随机序列
    /// </summary>
    /// <param name="n"></param>
    /// <returns></returns>
    public static List<int> GetRandomList(int n)
    {
        var res = new List<int>();
        for (int i = 0; i < n; i++)
            res.Add(i);
        Random random = new Random();
        for (int i = 0; i < n; i++)
        {
            // Each position is swapped with a random position from the whole range, so the result
            // is a permutation of 0..n-1. An n of 0 or less gives an empty list.
            int num = random.Next(n);
            int temp = res[i];
            res[i] = res[num];
            res[num] = temp;
        }

        return res;
    }

    public static T Max<T>(T v1, T v2)
        where T : IComparable
    {
        // Only a strictly greater v1 wins, so equal values return v2.
        if (0 < v1.CompareTo(v2))
        {
            return v1;
        }

        return v2;
    }

    /// <summary>
    /// 四舍五入保留 digits 位小数，如 87.25 保留 1 位为 87.3
    /// </summary>
    public static double RoundToNegative(this double value, int digits = 1)
    {
        // For example, -87.25 with 1 digit gives -87.3, while the default to-even rounding would
        // turn 87.25 into 87.2.
        return Math.Round(value, digits, MidpointRounding.AwayFromZero);
    }

    static bool IsValidRect(Rect rc)
    {
        // Rect.Empty has a width and height of negative infinity, so it is tested first.
        if (rc.IsEmpty)
            return false;
        if (rc.Width <= 0 || rc.Height <= 0)
            return false;
        return true;
    }
}
