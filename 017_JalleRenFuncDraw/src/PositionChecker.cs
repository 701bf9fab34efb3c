/*
 * Clamps a desired Left/Top pair into bounds set by SetPosition. Until SetPosition is called, the
 * bounds span all doubles, so any position passes through unchanged.
 */
using System;
using System.Windows;

namespace JalleRen.FuncDraw
{
    public class PositionChecker
    {
        private double maxLeft = double.MaxValue;
        private double minLeft = double.MinValue;
        private double maxTop = double.MaxValue;
        private double minTop = double.MinValue;

        // 设置位置的最小值和最大值
        public void SetPosition(
            double maxLeft = double.MaxValue,
            double minLeft = double.MinValue,
            double maxTop = double.MaxValue,
            double minTop = double.MinValue)
        {
            // Equal minimum and maximum are allowed and pin that coordinate; both checks run
            // before any field is written, so a throwing call keeps the old bounds.
            if (minLeft > maxLeft)
            {
                throw new ArgumentException("minLeft 不能大于 maxLeft");
            }

            if (minTop > maxTop)
            {
                throw new ArgumentException("minTop 不能大于 maxTop");
            }

            this.maxLeft = maxLeft;
            this.minLeft = minLeft;
            this.maxTop = maxTop;
            this.minTop = minTop;
        }

        // 根据坐标值计算 Left 和 Top
        public Point GetValidatedPosition(double desiredLeft, double desiredTop)
        {
            // Min then Max clamps the value: with bounds 0 to 100, a desired 150 gives 100 and -5
            // gives 0.
            var newLeft = Math.Max(minLeft, Math.Min(maxLeft, desiredLeft));
            var newTop = Math.Max(minTop, Math.Min(maxTop, desiredTop));

            return new Point(newLeft, newTop);
        }
    }
}
