/*
 * Base for 3D visuals that can run per-frame work: setting IsLiveRendering to true attaches to the
 * WPF CompositionTarget.Rendering event, and each frame then calls the virtual
 * OnCompositionTargetRendering, which derived classes override.
 */
namespace Teaching.MathematicalTools.Model.MivevoGeometry.Geometry3D
{
    using System;
    using System.Windows.Media;
    using System.Windows.Media.Media3D;

    public abstract class RenderingModelVisual3D : ModelVisual3D
    {
        private bool _isLiveRendering;

        public bool IsLiveRendering
        {
            get { return _isLiveRendering; }
            set
            {
                // Acts only on a real change, so setting the same value twice neither subscribes
                // nor unsubscribes again.
                if (_isLiveRendering != value)
                {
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
        }

        /// <summary>
        /// Empty by default; while live rendering is on it runs once per rendered frame.
        /// </summary>
        protected virtual void OnCompositionTargetRendering()
        {

        }

        private void SubscribeRenderingEvent()
        {
            // Removing before adding keeps at most one subscription; the static event holds a
            // reference to this instance until it is removed.
            CompositionTarget.Rendering -= this.CompositionTargetOnRendering;
            CompositionTarget.Rendering += this.CompositionTargetOnRendering;
        }

        private void UnSubscribeRenderingEvent()
        {
            CompositionTarget.Rendering -= this.CompositionTargetOnRendering;
        }

        private void CompositionTargetOnRendering(object sender, EventArgs e)
        {
            OnCompositionTargetRendering();
        }

    }
}
