/*
 * While the mouse is over the object, its sprite takes the hover color, and the color read at
 * start comes back on exit or when ReturnColor is called. Without a SpriteRenderer, every method
 * does nothing.
 */
using UnityEngine;

public class HoverEffect : MonoBehaviour
{
    public Color hoverColor = Color.green;
    private SpriteRenderer spriteRenderer;
    private Color originalColor;

    void Start()
    {
        spriteRenderer = GetComponent<SpriteRenderer>();
        if (spriteRenderer != null)
        {
            // The original color is captured only once, so any tint applied after Start is lost
            // the next time the color is restored.
            originalColor = spriteRenderer.color;
        }
    }

    void OnMouseEnter()
    {
        if (spriteRenderer != null)
        {
            spriteRenderer.color = hoverColor;
        }
    }

    void OnMouseExit()
    {
        if (spriteRenderer != null)
        {
            spriteRenderer.color = originalColor;
        }
    }


    public void ReturnColor()
    {
        if (spriteRenderer != null)
        {
            spriteRenderer.color = originalColor;
        }
    }
}
