/*
 * Wraps a compiled pixel shader as a WPF effect with two inputs: the rendered element as its Input
 * sampler and a Brightness number as its only shader constant. One PixelShader object is shared by
 * every BrightEffect, and each instance pushes its own property values into it.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Effects;

namespace JalleRenControlLibrary.Effects
{
    public class BrightEffect : ShaderEffect
    {
        public BrightEffect()
        {
            PixelShader = _shader;
            //更新传递给着色器程序的参数
            UpdateShaderValue(InputProperty);
            // Both properties are pushed here because the metadata callbacks only run when a value
            // changes. Without this, the shader would not receive the default Brightness of 0.0 or
            // the input sampler until the first assignment.
            UpdateShaderValue(BrightnessProperty);
        }

        #region Reference the PixelShader

        /// <summary>
        /// Static, so the shader is created once from the pack resource and the same object is
        /// assigned in every constructor.
        /// </summary>
        private static PixelShader _shader = new PixelShader() {UriSource = new System.Uri("pack://application:,,,/resources/effects/bright.ps") };

        #endregion


        #region Register Dependency Properties       
        /// <summary>
        /// 参数传递/引用改动，固定代码
        /// </summary>
        public static readonly DependencyProperty InputProperty =
           RegisterPixelShaderSamplerProperty("Input", typeof(BrightEffect), 0);
        /// <summary>
        /// 穿透属性。
        ///设置PixelShaderConstantCallback回调函数，Brightness对应c0
        /// </summary>
        public static readonly DependencyProperty BrightnessProperty =
            DependencyProperty.Register("Brightness", typeof(double), typeof(BrightEffect),
            new UIPropertyMetadata(0.0D, PixelShaderConstantCallback(0)));
        #endregion

        #region Property Wrappers
        /// <summary>
        /// Input，固定代码
        /// </summary>
        public Brush Input
        {
            get { return (Brush)GetValue(InputProperty); }
            set { SetValue(InputProperty, value); }
        }
        /// <summary>
        /// 亮度属性，可以调整属性大小
        /// </summary>
        public double Brightness
        {
            get { return (double)GetValue(BrightnessProperty); }
            set { SetValue(BrightnessProperty, value); }
        }
        #endregion
    }
}
