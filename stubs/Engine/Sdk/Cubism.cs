// Stand-in for the Live2D Cubism SDK parts src/Live2D lacks: model, parameters, drawables, render controller, raycastable, eye blink, mask texture (plain data on components; no rendering).
using UnityEngine;
namespace Live2D.Cubism.Core
{
    public class CubismModel : MonoBehaviour
    {
        public CubismParameter[] Parameters => GetComponentsInChildren<CubismParameter>(true);
    }

    // Like the SDK, a parameter's object is named by its id.
    public class CubismParameter : MonoBehaviour
    {
        public string Id => name;
        public float Value;
    }

    // Vertex positions in the drawable's local space (given by the model's prefab); the raycaster hits their bounds.
    public class CubismDrawable : MonoBehaviour
    {
        public Vector3[] VertexPositions;
    }
}

namespace Live2D.Cubism.Rendering
{
    public class CubismRenderController : MonoBehaviour
    {
        public int SortingOrder { get; set; }
    }
}

namespace Live2D.Cubism.Rendering.Masking
{
    public class CubismMaskTexture : ScriptableObject
    {
        public int Size = 1024;
        RenderTexture renderTexture;
        public static implicit operator Texture(CubismMaskTexture value) =>
            value == null ? null : value.renderTexture ?? (value.renderTexture = new RenderTexture(value.Size, value.Size, 0));
    }
}

namespace Live2D.Cubism.Framework
{
    public class CubismEyeBlinkController : MonoBehaviour
    {
        public float EyeOpening = 1f;
    }
}

namespace Live2D.Cubism.Framework.Raycasting
{
    public class CubismRaycastable : MonoBehaviour { }
}
