using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Skips mesh and material updates, so it draws nothing but remains a Graphic that can receive
/// raycasts.
/// </summary>
public class NonDrawingGraphic : Graphic
{
    public override void SetMaterialDirty() { return; }
    public override void SetVerticesDirty() { return; }

    /// Probably not necessary since the chain of calls `Rebuild()`->`UpdateGeometry()`->`DoMeshGeneration()`->`OnPopulateMesh()` won't happen; so here really just as a fail-safe.
    protected override void OnPopulateMesh(VertexHelper vh) { vh.Clear(); }
}
