/*
 * Outlines text by adding eight offset copies of the glyph mesh in effectColor. Four copies are
 * diagonal, scaled by 0.707 on each axis so they sit about as far out as the four axis copies,
 * since 0.707² + 0.707² ≈ 1. Each ApplyShadowZeroAlloc pass turns the range start..end into offset
 * copies and appends the untouched vertices after them, so the next pass works on the newly
 * appended block. The original glyphs therefore end up last and draw over all the copies.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class BetterOutline : Shadow
{
	protected BetterOutline()
	{
	}

	public override void ModifyMesh(VertexHelper vh)
	{
		if (!IsActive())
			return;

		var verts = new List<UIVertex>();
		vh.GetUIVertexStream(verts);

		var originalCount = verts.Count;
		var start = 0;
		var end = 0;

		// Diagonal copies, scaled so they sit on the same radius as the axis copies.
		for (int x = -1; x <= 1; x++)
		{
			for (int y = -1; y <= 1; y++)
			{
				if (x == 0 || y == 0)
					continue;

				start = end;
				end = verts.Count;
				ApplyShadowZeroAlloc(verts, effectColor, start, verts.Count, x * effectDistance.x * 0.707f, y * effectDistance.y * 0.707f);
			}
		}

		// Axis-aligned copies.
		start = end;
		end = verts.Count;
		ApplyShadowZeroAlloc(verts, effectColor, start, verts.Count, -effectDistance.x, 0f);

		start = end;
		end = verts.Count;
		ApplyShadowZeroAlloc(verts, effectColor, start, verts.Count, effectDistance.x, 0f);

		start = end;
		end = verts.Count;
		ApplyShadowZeroAlloc(verts, effectColor, start, verts.Count, 0f, -effectDistance.y);

		start = end;
		end = verts.Count;
		ApplyShadowZeroAlloc(verts, effectColor, start, verts.Count, 0f, effectDistance.y);

		// The first verts.Count - originalCount entries are exactly the eight outline copies;
		// their uv1 is zeroed so the Fancy Text shader treats them differently from the glyphs.
		if (GetComponent<Text>().material.shader == Shader.Find("Text Effects/Fancy Text")) // Fancy text requires special attention - zero out UV2 afterwards
		{
			for (int i = 0; i < verts.Count - originalCount; i++)
			{
				UIVertex vert = verts[i];
				vert.uv1 = new Vector2(0.0f, 0.0f);
				verts[i] = vert;
			}
		}

		vh.Clear();
		vh.AddUIVertexTriangleStream(verts);
	}
}
