/*
 * WPF shader effect that runs a compiled pixel shader from the add-in's resources. The element's
 * rendered pixels arrive through sampler register 0, and Brightness goes to constant register c0.
 * One shader instance is shared by every effect.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Effects;

namespace PowerPointAddIn.Core.Windows.Media.Effects
{
    public class BrightEffect : ShaderEffect
    {
        #region Fields
        public static readonly DependencyProperty InputProperty = RegisterPixelShaderSamplerProperty("Input", typeof(BrightEffect), 0);
        /// <summary>
        /// The default of 0.0 is pushed to c0 only by the constructor, because callbacks fire only
        /// on change.
        /// </summary>
        public static readonly DependencyProperty BrightnessProperty = DependencyProperty.Register("Brightness", typeof(double), typeof(BrightEffect),
                                                      new UIPropertyMetadata(0.0, PixelShaderConstantCallback(0)));
        /// <summary>
        /// Static, so the shader bytecode is loaded once and reused by every instance.
        /// </summary>
        private static PixelShader _shader = new PixelShader() { UriSource = new Uri(@"pack://application:,,,/PowerPointAddIn;component/resources/effects/bright.ps", UriKind.Absolute) };

        #endregion

        #region 公共属性
        public Brush Input
        {
            get
            {
                return (Brush)GetValue(InputProperty);
            }
            set
            {
                SetValue(InputProperty, value);
            }
        }

        public double Brightness
        {
            get { return (double)GetValue(BrightnessProperty); }
            set { SetValue(BrightnessProperty, value); }
        }
        #endregion

        public BrightEffect()
        {
            // UpdateShaderValue sends the current values to the shader, since the defaults never
            // triggered the property callbacks.
            PixelShader = _shader;
            UpdateShaderValue(InputProperty);
            UpdateShaderValue(BrightnessProperty);
        }
    }
}
