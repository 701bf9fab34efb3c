/*
 * Holds a window's width and height with two scale factors, all set together by the constructor
 * and freely changeable afterwards; no code ties the factors to the sizes.
 */
namespace JalleRen.Core.Model
{
    public class WindowSize
    {
        public WindowSize(double width,double height,double widthFactor,double heightFactor)
        {
            Width = width;
            Height = height;
            WidthFactor = widthFactor;
            HeightFactor = heightFactor;
        }
        
        public double Width
        {
            get;set;}
        
        public double Height
        {
            get;set;
        }

        public double WidthFactor
        {
            get;set;
        }

        public double HeightFactor
        {
            get;set;
        }
        
        

    }
}
