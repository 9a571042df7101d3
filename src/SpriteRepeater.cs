using UnityEngine;

[RequireComponent(typeof(SpriteRenderer))]
public class SpriteRepeater : MonoBehaviour
{
    private SpriteRenderer sprite;

    void Awake()
    {

        sprite = GetComponent<SpriteRenderer>();

        // Dividing the world bounds by the local scale gives the sprite's unscaled size, so each
        // copy is spaced by one unscaled height.
        Vector2 dimensions = new Vector2(sprite.bounds.size.x / transform.localScale.x,
            sprite.bounds.size.y / transform.localScale.y);

        GameObject middle = new GameObject();

        SpriteRenderer mid = middle.AddComponent<SpriteRenderer>();

        middle.transform.position = transform.position;

        mid.sprite = sprite.sprite;

        GameObject newOne;

        // One copy per whole unit of the scaled height, rounded; the template itself already fills
        // the first slot, so the loop starts at 1.
        for (int i = 1; i < Mathf.Round(sprite.bounds.size.y); i++)
        {
            newOne = Instantiate(middle);
            // Copies stack downward along Y, one unscaled height apart.
            newOne.transform.position = transform.position - new Vector3(0, dimensions.y, 0) * i;
            newOne.transform.parent = transform;
        }

        middle.transform.parent = transform;

        // The original renderer is hidden so only the child copies draw.
        sprite.enabled = false;

    }
}
