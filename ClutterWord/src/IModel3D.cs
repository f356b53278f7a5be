/*
 * Read-only position, rotation, scale and XNA Model that a 3D-drawable object exposes.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace ClutterWord
{
    interface IModel3D
    {
        Vector3 IPosition { get; }
        Vector3 IRotation { get; }
        float Iscale { get; }
        Model Imodel { get; }
    }
}
