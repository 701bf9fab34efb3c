/*
 * Applies a compiled pixel shader, bright.ps loaded from the application's resources, to the
 * element it is set on, with one adjustable Brightness value. Input is bound to sampler register
 * 0, and PixelShaderConstantCallback feeds Brightness into constant register 0, with a default of
 * 0.0.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Effects;

namespace JalleRen.Controls.Effects
{
    /// <summary>
    /// 亮度处理 
    /// </summary>
    public class BrightEffect : ShaderEffect
    {
        #region Constructor
        public BrightEffect()
        {
            // The constructor pushes the current Input and Brightness values to the shader;
            // otherwise the defaults would reach it only after the properties change.
            PixelShader = _shader; 
            UpdateShaderValue(InputProperty);
            UpdateShaderValue(BrightnessProperty);
        }
        #endregion


        #region Dependency Properties

        public Brush Input
        {
            get { return (Brush)GetValue(InputProperty); }
            set { SetValue(InputProperty, value); }
        }


        public double Brightness
        {
            get { return (double)GetValue(BrightnessProperty); }
            set { SetValue(BrightnessProperty, value); }
        }

        #endregion
        #region Dependency Property and Callback

        /// <summary>
        /// Identifies the depency property InputProperty
        /// </summary>
        public static readonly DependencyProperty InputProperty = ShaderEffect.RegisterPixelShaderSamplerProperty("Input", typeof(BrightEffect), 0);



        /// <summary>
        /// A single PixelShader instance is shared by every BrightEffect.
        /// </summary>
        static PixelShader _shader = new PixelShader() { UriSource = new Uri(@"pack://application:,,,/resources/effects/bright.ps") };



        public static readonly DependencyProperty BrightnessProperty = DependencyProperty.Register("Brightness", typeof(double), typeof(BrightEffect),
         new UIPropertyMetadata(0.0, PixelShaderConstantCallback(0)));

        #endregion
    }
}
