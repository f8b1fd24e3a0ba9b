using UnityEngine;
using UnityEngine.UI;

public class invertedMask : Image
{
    public override Material materialForRendering
    {
        get
        {
            Material result = new Material(base.materialForRendering); // a copy: graphics sharing the material keep theirs
            // A NotEqual stencil test draws only outside the masked area, the reverse of a normal
            // Mask.
            result.SetInt("_StencilComp", (int)UnityEngine.Rendering.CompareFunction.NotEqual);
            return result;
        }
    }
}
