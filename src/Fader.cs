using UnityEngine;

/// <summary>
/// In-game fader: colours the material of the mesh placed in front of the camera.
/// </summary>
public class Fader : IFader
{
    private Material m_material;

    // Fetched on first use: the fader may be coloured while its object is still inactive.
    private Material FadeMaterial
    {
        get
        {
            if (m_material == null)
            {
                m_material = GetComponent<MeshRenderer>().material;
            }
            return m_material;
        }
    }

    public override Color CurrentColour
    {
        get { return FadeMaterial.color; }
    }

    public override void SetColour(Color colour)
    {
        FadeMaterial.color = colour;
    }
}
