/*
 * Applies the compiled pixel shader gray.ps, loaded from the application's resources, to the
 * element it is set on. Its only input is the element's rendered content in sampler register 0,
 * and no shader constants are passed.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Effects;

namespace JalleRen.Controls.Effects
{
    /// <summary>
    /// 灰度处理 
    /// </summary>
    public class GrayEffect : ShaderEffect
    {
        #region Constructor
        public GrayEffect()
        {
            PixelShader = _shader;             
            // Pushes the initial sampler value to the shader; the shader object itself is shared
            // by all instances.
            UpdateShaderValue(InputProperty);
        }
        #endregion


        #region Dependency Properties
        public Brush Input
        {
            get { return (Brush)GetValue(InputProperty); }
            set { SetValue(InputProperty, value); }
        }
        #endregion
        #region Dependency Property and Callback

        /// <summary>
        /// Identifies the depency property InputProperty
        /// </summary>
        public static readonly DependencyProperty InputProperty = ShaderEffect.RegisterPixelShaderSamplerProperty("Input", typeof(GrayEffect), 0);


        static PixelShader _shader = new PixelShader() { UriSource = new Uri(@"pack://application:,,,/resources/effects/gray.ps") };

        #endregion
    }
}
