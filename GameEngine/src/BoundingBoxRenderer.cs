using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace GameEngine
{
	/// <summary>
	/// Draws a BoundingBox as 12 lines of the given color, reusing one effect and vertex array
	/// across calls.
	/// </summary>
	public static class BoundingBoxRenderer
	{
		static BasicEffect effect;
		static VertexPositionColor[] verts = new VertexPositionColor[8];
		/// <summary>
		/// Each pair is one edge: the first row joins corners 0-3, the middle row joins front to
		/// back, the last row joins corners 4-7.
		/// </summary>
		static int[] indices =
		{
			0, 1, 1, 2, 2, 3, 3, 0,  
			0, 4, 1, 5, 2, 6, 3, 7,  
			4, 5, 5, 6, 6, 7, 7, 4
		};

		public static void Render(BoundingBox box, GraphicsDevice graphicsDevice, Matrix view, Matrix projection, Color color)
		{
			// The effect is made once from the first device passed in and reused
			// on later calls.
			if (effect == null)
			{
				effect = new BasicEffect(graphicsDevice);
				effect.VertexColorEnabled = true;
				effect.LightingEnabled = false;
			}

			// GetCorners returns the near face as corners 0-3 and the far face as 4-7, matching
			// the index pairs.
			Vector3[] corners = box.GetCorners();

			for (int i = 0; i < 8; i++)
			{
				verts[i].Position = corners[i];
				verts[i].Color = color;
			}

			effect.View = view;
			effect.Projection = projection;
			foreach (EffectPass pass in effect.CurrentTechnique.Passes)
			{
				pass.Apply();
				// 24 indices over 2 per line gives 12 lines, one per box edge.
				graphicsDevice.DrawUserIndexedPrimitives(
						PrimitiveType.LineList,
						verts,
						0,
						8,
						indices,
						0,
						indices.Length / 2
					);
			}
		}
	}
}
