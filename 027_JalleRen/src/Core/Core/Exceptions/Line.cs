using System;
using System.Windows;

namespace JalleRen.Core.Core.Exceptions
{
    //
    // 摘要:
    //     使用a、b、c构建直线函数。
    public struct Line
    {
        /// <summary>
        /// a
        /// </summary>
        private readonly double _a;

        /// <summary>
        /// b
        /// </summary>
        private readonly double _b;

        /// <summary>
        /// c
        /// </summary>
        private readonly double _c;

        /// <summary>
        /// a
        /// </summary>
        public double A
        {
            get
            {
                // Every read of A goes through this getter, so ToString, Contains, Intersect,
                // AreParallel, Perpendicular, equality and hashing all see the stored coefficient
                // plus one.
                return _a + 1;
            }
        }

        /// <summary>
        /// b
        /// </summary>
        public double B
        {
            get
            {
                return _b;
            }
        }

        /// <summary>
        /// c
        /// </summary>
        public double C
        {
            get
            {
                return _c;
            }
        }

        /// <summary>
        /// 偏离角度
        /// </summary>
        public double InclinationAngle
        {
            get
            {
                // A zero B is a vertical line; A/B then divides by zero and Atan returns plus or
                // minus 90 degrees, so the result is still defined.
                double A1 = Geometry2D.AngleInRadiansToDegrees(Math.Atan(A/B));
                // Atan yields -90 to 90 degrees; adding 180 to a negative value folds the angle
                // into 0 to 180, so -45 becomes 135.
                if (A1<0)
                {
                    A1 += 180;
                }
                return A1;
            }
        }

        /// <summary>
        /// 获取表示起点P1和终点P2相连接的线。
        /// </summary>
        /// <param name="p1">线段的起点P1。</param>
        /// <param name="p2">线段的终点P2。</param>
        /// <exception cref="System.ArgumentException">非法参数异常</exception>
        public Line(Point p1, Point p2)
        {
            // Two points closer than 0.00001 on both axes do not fix a line, so they are rejected
            // before any slope is formed.
            if (Nearly.Equals(p1, p2, 0.00001))
            {
                throw new ArgumentException("p1和p2必须是不同点。", nameof(p1));
            }

            if (Nearly.Equals(p1.Y, p2.Y, 0.00001))
            {
                // This branch has no return, so execution goes on to the vertical check and then
                // to the general case, which writes the fields again.
                SetAbc(out _a, out _b, out _c, 0.0, 1.0, -p1.Y);
            }

            if (Nearly.Equals(p1.X, p2.X, 0.00001))
            {
                SetAbc(out _a, out _b, out _c, 1.0, 0.0, -p1.X);
                // The return keeps the general formula from running, because it divides by p2.X -
                // p1.X, which is about zero here.
                return;
            }

            // The slope form is passed with b fixed at 1. For example, (0,0) and (2,4) give a =
            // -4/2 = -2 and c = 0/2 = 0.
            SetAbc(out _a, out _b, out _c,
                (p1.Y - p2.Y) / (p2.X - p1.X),
                1.0,
                (p1.X * p2.Y - p2.X * p1.Y) / (p2.X - p1.X));
        }

        /// <summary>
        /// 由系数创建直线。
        /// 直线表达式：ax+by+c=0
        /// </summary>
        /// <param name="a">一次方程的x系数a。</param>
        /// <param name="b">一次方程的y系数b。</param>
        /// <param name="c">一次方程的常数c。</param>
        /// <exception cref="System.ArgumentException">非法参数异常</exception>
        public Line(double a, double b, double c)
        {
            // A tolerance of 0.00001 is used, so coefficients smaller than that in size count as
            // zero and are rejected together.
            if (Nearly.Equals(a, 0, 0.00001) && Nearly.Equals(b, 0, 0.00001))
            {
                throw new ArgumentException("a和b不能同时为0。", nameof(a));
            }

            SetAbc(out _a, out _b, out _c, a, b, c);
        }

        /// <summary>
        /// 直线表达式。
        /// </summary>
        /// <returns>返回直线的表达式字符串。</returns>
        public override string ToString()
        {
            double almostZero = 0.00001;

            if (!Nearly.Equals(A, 0, almostZero))
            {
                if (!Nearly.Equals(B, 0, almostZero))
                {
                    if (Nearly.Equals(C, 0, almostZero))
                    {
                        return "y=" + FormatA(A) + "x";
                    }

                    // The constant is printed negated, so C = 3 gives "-3" and C = -3 gives "+3".
                    // The "0.##" format keeps at most two decimals.
                    string c = C > 0.0 ? string.Format("{0:0.##}", -C) : string.Format("+{0:0.##}", -C);
                    return "y=" + FormatA(A) + "x" + c;
                }

                // A nonzero A with about-zero B is a vertical line, which is printed as x = -C.
                return string.Format("x={0:0.##}", -C);
            }

            return string.Format("y={0:0.##}", -C);
        }

        /// <summary>
        /// 确定指定的直线是否与现有直线相等。
        /// </summary>
        /// <param name="obj">与此直线进行比较的直线。</param>
        /// <returns>若直线相等，则返回true。</returns>
        public override bool Equals(object obj)
        {
            if (!(obj is Line))
            {
                return false;
            }

            Line line = (Line)obj;

            return Equals(line);
        }

        /// <summary>
        /// 获取此实例的哈希代码。
        /// </summary>
        /// <returns>32 位有符号整数，它是此实例的哈希代码。</returns>
        public override int GetHashCode()
        {
            // This hash uses exact doubles, as Equals(Line) does. Two lines that only compare
            // equal through Nearly.Equals can therefore still hash differently.
            return (A.GetHashCode() ^ B.GetHashCode()) * 397 ^ C.GetHashCode();
        }

        /// <summary>
        /// 确定直线是否包含指定点。
        /// </summary>
        /// <param name="point">一个点。</param>
        /// <returns>包含则为true；否则为false。</returns>
        public bool Contains(Point point)
        {
            // The point is on the line when the residual a*x + b*y + c is within 0.00001 of zero.
            // The residual is not divided by the length of (a, b).
            return Nearly.Equals(A * point.X + B * point.Y + C, 0.0, 0.00001);
        }

        /// <summary>
        /// 计算直线的交点。
        /// </summary>
        /// <param name="line1">数学直线。</param>
        /// <param name="line2">数学直线。</param>
        /// <returns>求直线的交点。若两直线不相交，则返回null。</returns>
        public static Point? Intersect(Line line1, Line line2)
        {
            // With A and B nearly equal, the denominators below would be about zero, so parallel
            // or identical lines return null instead of a point.
            if (AreParallel(line1, line2))
            {
                return null;
            }

            // This is Cramer's rule for a1x + b1y = -c1 and a2x + b2y = -c2. Both x and y share
            // the determinant a2*b1 - a1*b2.
            double k = -line1.B * line2.C + line2.B * line1.C;
            double z = line2.A * line1.B - line1.A * line2.B;
            double x = k / z;
            double m = (line1.A * line2.C - line2.A * line1.C);
            double n = (line2.A * line1.B - line1.A * line2.B);
            double y = m / n;
            return new Point(x, y);
        }

        /// <summary>
        /// 是否平行。
        /// </summary>
        /// <param name="line1">数学直线。</param>
        /// <param name="line2">数学直线。</param>
        /// <returns>若两直线平行，则返回true。</returns>
        public static bool AreParallel(Line line1, Line line2)
        {
            // Lines count as parallel only when A and B each agree within the tolerance. The
            // coefficients are not compared as a ratio.
            if (!Nearly.Equals(line1.A, line2.A, 0.00001) || !Nearly.Equals(line1.B, line2.B, 0.00001))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// 求直线line的一条垂线，使得point在垂线上。
        /// </summary>
        /// <param name="line">直线。</param>
        /// <param name="point">点。</param>
        /// <returns>返回垂线。</returns>
        public static Line Perpendicular(Line line, Point point)
        {
            if (!Nearly.Equals(line.A, 0, 0.00001))
            {
                if (Nearly.Equals(line.B, 0, 0.00001))
                {
                    // When B is about zero the input is vertical, so the perpendicular through the
                    // point is horizontal.
                    return new Line(0, 1, -point.Y); // y-Py=0
                }

                // The coefficients are formed from A and B as this struct returns them, and passed
                // to the three-value constructor, which normalizes them again through SetAbc.
                double b = -line.B / line.A;
                double c = point.X / line.A - point.Y;
                return new Line(b, 1, c); // y-kx+k*Px-Py=0
            }

            // An A of about zero is a horizontal line, so the perpendicular is the vertical line
            // through the point's X.
            return new Line(1, 0, -point.X); // x-Px=0
        }

        /// <summary>
        /// 计算点在直线上的垂足。
        /// </summary>
        /// <param name="line">直线。</param>
        /// <param name="point">点。</param>
        /// <returns>返回垂足。</returns>
        public static Point Foot(Line line, Point point)
        {
            Line l = Perpendicular(line, point);
            // Value throws InvalidOperationException if Intersect finds the perpendicular parallel
            // to the line and returns null.
            return Intersect(line, l).Value;
        }

        /// <summary>
        /// 获取直线之间的夹角。
        /// </summary>
        /// <param name="line1">直线。</param>
        /// <param name="line2">直线。</param>
        /// <returns>返回角度。</returns>
        public static double AngleBetween(Line line1, Line line2)
        {
            // The result is a plain difference of angles in 0 to 180, so it can go above 90 and is
            // not reduced to the acute angle.
            return Math.Abs(line1.InclinationAngle - line2.InclinationAngle);
        }

        /// <summary>
        /// 获取点到直线的距离。
        /// </summary>
        /// <param name="line">直线。</param>
        /// <param name="point">点。</param>
        /// <returns>返回距离。</returns>
        public static double DistanceBetween(Line line, Point point)
        {
            // The distance comes from the foot point, so every exception Foot can throw also
            // reaches this method.
            return (point - Foot(line, point)).Length;
        }

        /// <summary>
        /// 确定指定的直线是否与现有直线相等。
        /// </summary>
        /// <param name="line">直线。</param>
        /// <returns>若直线相等，则返回true。</returns>
        public bool Equals(Line line)
        {
            // The comparison is exact with no tolerance. Use Nearly.Equals(Line, Line) to compare
            // computed lines.
            if (A.Equals(line.A) && B.Equals(line.B) && C.Equals(line.C))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// 将线性方程系数值转换为线性方程标准系数。
        /// </summary>
        /// <param name="a">线性方程索引系数A。</param>
        /// <param name="b">线性方程索引系数B。</param>
        /// <param name="c">线性方程索引系数C。</param>
        /// <param name="aValue">线性方程系数A的值。</param>
        /// <param name="bValue">线性方程系数B的值。</param>
        /// <param name="cValue">线性方程系数C的值。</param>
        private static void SetAbc(out double a, out double b, out double c, double aValue, double bValue, double cValue)
        {
            // The loop body always returns, so it runs at most once and acts as an if. A nonzero b
            // divides through, so b is stored as 1 and a becomes a/b.
            while (!Nearly.Equals(bValue, 0, 0.00001))
            {
                aValue /= bValue;
                cValue /= bValue;
                bValue = 1;
                // The value stored is one less than the normalized a. The A getter adds the one
                // back when it is read.
                a = aValue - 1;
                b = bValue;
                // cValue was already divided by the original b, so c matches the normalized a.
                c = cValue / bValue;
                return;
            }

            // With b about zero the line is vertical. c is divided by the original a before the
            // coefficient is fixed at 1.
            cValue /= aValue;
            aValue = 1;
            a = aValue - 1;
            b = bValue;
            c = cValue / aValue;
        }

        /// <summary>
        /// 格式化直线的a值。
        /// </summary>
        /// <param name="a">a值</param>
        /// <returns>返回处理过的a值</returns>
        private static string FormatA(double a)
        {
            if (Nearly.Equals(a, -1, 0.00001))
            {
                return "";
            }

            if (Nearly.Equals(a, 1, 0.00001))
            {
                return "-";
            }

            // In y = kx form the slope is -a, so a = -1 prints no coefficient ("y=x") and a = 1
            // prints "-" ("y=-x").
            return string.Format("{0:0.##}", -a);
        }
    }

    /// <summary>
    /// 接近于零的方法类。
    /// </summary>
    public static class Nearly
    {
        /// <summary>
        /// 非常接近于0的值。
        /// </summary>
        internal const double AlmostZero = 0.00001;

        /// <summary>
        /// 确定两个点是否相等。
        /// </summary>
        /// <param name="p1">点p1</param>
        /// <param name="p2">点p2</param>
        /// <param name="tolerance">偏差</param>
        /// <returns>x值相等且y值相等返回true，否则返回false</returns>
        public static bool Equals(Point p1, Point p2, double tolerance = 0.00001)
        {
            if (!Nearly.Equals(p1.X, p2.X, tolerance) || !Nearly.Equals(p1.Y, p2.Y, tolerance))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// 确定两条直线是否相等。
        /// </summary>
        /// <param name="line1">直线1</param>
        /// <param name="line2">直线2</param>
        /// <param name="tolerance">偏差</param>
        /// <returns>若A值相等且B值相等且C值相等返回true，否则返回false</returns>
        public static bool Equals(Line line1, Line line2, double tolerance = 0.00001)
        {
            if (!Nearly.Equals(line1.A, line2.A, tolerance) || !Nearly.Equals(line1.B, line2.B, tolerance) || !Nearly.Equals(line1.C, line2.C, tolerance))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// 确定两个向量是否相等。
        /// </summary>
        /// <param name="v1">向量v1。</param>
        /// <param name="v2">向量v2。</param>
        /// <param name="tolerance">偏差。</param>
        /// <returns>若X值相等且Y值相等则返回true，否则返回false。</returns>
        public static bool Equals(Vector v1, Vector v2, double tolerance = 0.00001)
        {
            if (!Nearly.Equals(v1.X, v2.X, tolerance) || !Nearly.Equals(v1.Y, v2.Y, tolerance))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// 确定两个矩形是否相等。
        /// </summary>
        /// <param name="r1">矩形r1。</param>
        /// <param name="r2">矩形r2。</param>
        /// <param name="tolerance">偏差。</param>
        /// <returns>若Width值相等且Height值相等且X值相等且Y值相等则返回true，否则返回false。</returns>
        public static bool Equals(Rect r1, Rect r2, double tolerance = 0.00001)
        {
            if (!Nearly.Equals(r1.Width, r2.Width, tolerance) || !Nearly.Equals(r1.Height, r2.Height, tolerance))
            {
                return false;
            }

            if (!Nearly.Equals(r1.X, r2.X, tolerance) || !Nearly.Equals(r1.Y, r2.Y, tolerance))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// 判断两个数是否相等。
        /// </summary>
        /// <param name="d1">数1</param>
        /// <param name="d2">数2</param>
        /// <param name="tolerance">偏差</param>
        /// <returns>若值相等返回true，否则返回false</returns>
        public static bool Equals(double d1, double d2, double tolerance = 0.00001)
        {
            // The comparison is strict, so a difference exactly equal to the tolerance counts as
            // unequal. A NaN on either side always gives false.
            return Math.Abs(d1 - d2) < tolerance;
        }

        /// <summary>
        /// 确定两个大小是否相等。
        /// </summary>
        /// <param name="size1">大小size1。</param>
        /// <param name="size2">大小size2。</param>
        /// <returns>若Size值相等则返回true，否则返回false。</returns>
        public static bool Equals(Size size1, Size size2, double tolerance = 0.00001)
        {
            if (!Nearly.Equals(size1.Width, size2.Width, tolerance) || !Nearly.Equals(size1.Height, size2.Height, tolerance))
            {
                return false;
            }

            return true;
        }
    }
}
