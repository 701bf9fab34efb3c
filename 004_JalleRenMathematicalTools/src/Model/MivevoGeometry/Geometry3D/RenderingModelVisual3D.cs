/*
 * Base ModelVisual3D that can run code once per rendered frame. Setting IsLiveRendering to true
 * subscribes to the static CompositionTarget.Rendering event, and each frame then calls the
 * virtual OnCompositionTargetRendering. Setting it to false unsubscribes. While subscribed, the
 * static event keeps this instance alive, so live rendering must be switched off before the visual
 * is dropped.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Media3D;
using JalleRen.MathematicalTools.Model.MivevoGeometry.Geometry3D.Builder;

namespace JalleRen.MathematicalTools.Model.MivevoGeometry.Geometry3D
{
    /// <summary>
    /// 呈现Visual3D
    /// </summary>
    public abstract class RenderingModelVisual3D : ModelVisual3D
    {
        private bool _isLiveRendering;
        /// <summary>
        /// 实时呈现Visual3D模型
        /// </summary>
        public bool IsLiveRendering
        {
            get => _isLiveRendering;
            set
            {
                // Setting the same value again does nothing, which avoids a redundant subscribe or
                // unsubscribe.
                if (_isLiveRendering == value) return;
                _isLiveRendering = value;
                if (_isLiveRendering)
                {
                    SubscribeRenderingEvent();
                }
                else
                {
                    UnSubscribeRenderingEvent();
                }
            }
        }

        /// <summary>
        /// 当每一传递过程时
        /// </summary>
        protected virtual void OnCompositionTargetRendering()
        {

        }

        private void SubscribeRenderingEvent()
        {
            // Removing the handler before adding it guarantees at most one subscription, even if
            // this runs twice.
            CompositionTarget.Rendering -= CompositionTargetOnRendering;
            CompositionTarget.Rendering += CompositionTargetOnRendering;
        }

        private void UnSubscribeRenderingEvent()
        {
            CompositionTarget.Rendering -= CompositionTargetOnRendering;
        }


        /// <summary>
        /// Forwards the per-frame callback to the overridable hook; the sender and arguments are
        /// not used.
        /// </summary>
        private void CompositionTargetOnRendering(object sender, EventArgs e)
        {
            OnCompositionTargetRendering();
        }
    }
}
