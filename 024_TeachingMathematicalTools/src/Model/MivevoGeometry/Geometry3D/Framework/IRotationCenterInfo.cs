namespace Teaching.MathematicalTools.Model.MivevoGeometry.Geometry3D.Framework
{
    /// <summary>
    /// Represents a manager used to manage the visibility of a point.
    /// </summary>
    public interface IRotationCenterInfo
    {
        /// <summary>
        /// Gets a value indicating whether the point is visible.
        /// </summary>
        bool IsVisible { get; }

        /// <summary>
        /// Sets the visibility of the point.
        /// </summary>
        /// <param name="isVisible">
        /// A value indicating whether the point is visible.
        /// </param>
        /// <param name="isSetByUser">
        /// A value indicating whether the visibility is set by the user.
        /// </param>
        void SetVisible(bool isVisible, bool isSetByUser);
    }
}
