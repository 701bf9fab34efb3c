using System;

namespace Teaching.MathematicalTools.Model.MivevoGeometry.Geometry3D
{
    /// <summary>
    /// Raises start, delta and completion events over the course of a 3D manipulation.
    /// </summary>
    public interface IManipulator
    {
        /// <summary>
        /// The event is raised when 3D manipulation is started.
        /// </summary>
        event EventHandler<Manipulation3DEventArgs> ManipulationStarted;

        /// <summary>
        /// The event is raised when 3D manipulation value is updated.
        /// </summary>
        event EventHandler<Manipulation3DEventArgs> ManipulationDelta;

        /// <summary>
        /// The event is raised when 3D manipulation is finished.
        /// </summary>
        event EventHandler<Manipulation3DEventArgs> ManipulationCompleted;
    }
}
