using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// UI fader: colours the Image on this object, which covers the screen.
/// </summary>
public class UIFader : IFader
{
    private Image m_image;

    // Fetched on first use: the fader may be coloured while its object is still inactive.
    private Image FadeImage
    {
        get
        {
            if (m_image == null)
            {
                m_image = GetComponent<Image>();
            }
            return m_image;
        }
    }

    public override Color CurrentColour
    {
        get { return FadeImage.color; }
    }

    public override void SetColour(Color colour)
    {
        FadeImage.color = colour;
    }
}
