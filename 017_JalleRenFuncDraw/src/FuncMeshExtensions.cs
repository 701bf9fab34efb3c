/*
 * Converts between math coordinates and canvas pixels for a MathMesh, with the math origin at the
 * board center and the Y axis flipped. Every conversion goes through GetMathValuePerPixel, so each
 * pixel-to-math method undoes its math-to-pixel counterpart. The Function helpers evaluate a curve
 * and map the result straight to a pixel Y.
 */
using System;
using System.Windows;

namespace JalleRen.FuncDraw
{
    public static class FuncMeshExtensions
    {
        /// <summary>
        /// Math units per pixel: the value step times the tag scale, divided by the tag step in
        /// pixels and by the basic size. For example, value step 1, scale 1, tag step 50 and basic
        /// size 1 give 0.02.
        /// </summary>
        public static double GetMathValuePerPixel(this MathMesh mesh)
        {
            return mesh.GraduationTagValueStep.Width * mesh.GraduationTagScale /
                   mesh.GraduationTagStep.Width / mesh.BasicSize.Width;
        }

        public static Point ConverMathPoint2Pixel(this MathMesh mesh, Point coordinatePoint)
        {
            return new Point(mesh.ConvertMath2PixelX(coordinatePoint.X),
                mesh.ConvertMath2PixelY(coordinatePoint.Y));
        }

        /// <summary>
        /// With 0.02 units per pixel and a half size of 400 by 300, math point (2, 1) lands on
        /// pixel (500, 250).
        /// </summary>
        public static double ConvertMath2PixelX(this MathMesh mesh, double x)
        {
            return x / mesh.GetMathValuePerPixel() + mesh.BoardHalfSize.Width;
        }

        public static double ConvertMath2PixelY(this MathMesh mesh, double y)
        {
            return mesh.BoardHalfSize.Height - y / mesh.GetMathValuePerPixel();
        }

        public static double ConvertPixel2MathX(this MathMesh mesh, double pixelValueX)
        {
            return (pixelValueX - mesh.BoardHalfSize.Width) * mesh.GetMathValuePerPixel();
        }

        public static double ConvertPixel2MathY(this MathMesh mesh, double pixelValueY)
        {
            return (mesh.BoardHalfSize.Height - pixelValueY) * mesh.GetMathValuePerPixel();
        }

        public static Point ConvertPixel2MathPoint(this MathMesh mesh, Point pixelPoint)
        {
            return new Point(mesh.ConvertPixel2MathX(pixelPoint.X),
                mesh.ConvertPixel2MathY(pixelPoint.Y));
        }
        /// <summary>
        /// 根据函数表达式获取绘制点Y轴坐标
        /// </summary>
        public static double FunctionX(this MathMesh mesh, Func<double, double> func, double x)
        {
            // The pixel x is converted to math units before the function is evaluated, and the
            // result comes back as a pixel Y.
            double y = func(mesh.ConvertPixel2MathX(x));
            return mesh.ConvertMath2PixelY(y);
        }

        /// <summary>
        /// This takes x already in math units, unlike FunctionX, which takes pixels.
        /// </summary>
        public static double FunctionMathX(this MathMesh mesh, Func<double, double> func, double x)
        {
            return mesh.ConvertMath2PixelY(func(x));
        }
    }
}
