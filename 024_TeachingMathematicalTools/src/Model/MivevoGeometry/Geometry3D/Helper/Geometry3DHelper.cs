namespace Teaching.MathematicalTools.Model.MivevoGeometry.Geometry3D.Helper
{
    /// <summary>
    /// Operations on a whole geometry visual.
    /// </summary>
    public static class Geometry3DHelper
    {
        /// <summary>
        /// Recomputes which vertices are seen and rebuilds the edges now, even when the view has
        /// not moved. With evenIfInsensitive the visibility is recomputed also while the visual
        /// does not track it (IsLineVisibilitySensitive off, as during resizing); the setting is
        /// left as it was.
        /// </summary>
        public static void ForceToUpdateVisibility(GeometryVisual3D geometry, bool evenIfInsensitive)
        {
            var builder = geometry?.GeometryBuilder;
            if (builder == null)
                return;
            var isSensitive = builder.IsVisibilitySensitive;
            if (evenIfInsensitive)
                builder.IsVisibilitySensitive = true;
            geometry.ForceToUpdate();
            builder.IsVisibilitySensitive = isSensitive;
        }
    }
}
