/*
 * Copies the sprite's border and rect size and the renderer's bounds size into public fields every
 * frame, so they can be read in the Inspector.
 */
using UnityEngine;

public class SpriteSizeTest : MonoBehaviour
{
    private SpriteRenderer sr;

    public Vector4 border;

    public Vector3 boundsSize;

    public Vector2 rectSize;

    private void Start()
    {
        sr = gameObject.GetComponent<SpriteRenderer>();
    }

    private void Update()
    {
        border = sr.sprite.border;
        boundsSize = sr.bounds.size;
        rectSize = sr.sprite.rect.size;
    }
}
