namespace Teaching.MathematicalTools.Model.MivevoGeometry.Geometry3D.Framework
{
    /// <summary>
    /// Defines a method for being a host to the <see cref="DefaultRotationInfo" />
    /// outside the assembly.
    /// </summary>
    internal interface IDefaultRotationInfoHost
    {
        /// <summary>
        /// Gets a value indicating whether the <see cref="ITransformHost.RotationCenter" />
        /// will be displayed by default.
        /// </summary>
        bool IsVisibleByDefault { get; }
    }
}
