// Stand-in for the Live2D Cubism SDK's CubismRaycaster (kept in src/ beside CubismRaycastHit, which it fills): hits the active CubismRaycastable drawables whose vertex bounds hold the ray's point on the model plane.
using Live2D.Cubism.Core;
using UnityEngine;

namespace Live2D.Cubism.Framework.Raycasting
{
    public class CubismRaycaster : MonoBehaviour
    {
        public int Raycast(Ray ray, CubismRaycastHit[] result, float maximumDistance = float.PositiveInfinity)
        {
            Vector3 normal = transform.forward;
            float facing = Vector3.Dot(normal, ray.direction);
            if (Mathf.Abs(facing) < 1e-6f) return 0;
            float distance = Vector3.Dot(normal, transform.position - ray.origin) / facing;
            if (distance < 0 || distance > maximumDistance) return 0;
            Vector3 world = ray.GetPoint(distance);
            int count = 0;
            foreach (CubismRaycastable raycastable in GetComponentsInChildren<CubismRaycastable>())
            {
                if (count == result.Length) break;
                CubismDrawable drawable = raycastable.GetComponent<CubismDrawable>();
                if (drawable == null || drawable.VertexPositions == null || drawable.VertexPositions.Length == 0) continue;
                Vector3 local = raycastable.transform.InverseTransformPoint(world);
                Vector3 min = drawable.VertexPositions[0], max = min;
                foreach (Vector3 v in drawable.VertexPositions)
                {
                    min = Vector3.Min(min, v);
                    max = Vector3.Max(max, v);
                }
                // Each hit is tested against the drawable's vertex bounding box only, whereas the
                // Cubism SDK tests the drawable's triangles instead when a raycastable's precision
                // asks for it.
                if (local.x < min.x || local.x > max.x || local.y < min.y || local.y > max.y) continue;
                result[count++] = new CubismRaycastHit { Drawable = drawable, Distance = distance, LocalPosition = local, WorldPosition = world };
            }
            return count;
        }
    }
}
