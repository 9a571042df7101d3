// Stand-in for the SpriteSlicer2D asset-store script (no registry serves it): cuts a sprite
// object's PolygonCollider2D outline into pieces that fly apart. Written from the game's calls.
using System.Collections.Generic;
using UnityEngine;

public static class SpriteSlicer2D
{
    // Cuts the outline numCuts times through its middle, each cut at a random angle. The two
    // trailing arguments that callers pass are accepted and not used.
    public static void ExplodeSprite(GameObject sprite, int numCuts, float explodeForce, bool destroySlicedObjects,
        ref List<SpriteSlicer2DSliceInfo> slicedSpriteInfo, int unusedLimit = -1, bool unusedFlag = true)
    {
        PolygonCollider2D outline = sprite.GetComponent<PolygonCollider2D>();
        if (outline == null || outline.points.Length < 3)
        {
            return;
        }
        Vector2 middle = Vector2.zero;
        foreach (Vector2 p in outline.points)
        {
            middle += p;
        }
        middle /= outline.points.Length;

        List<List<Vector2>> parts = new List<List<Vector2>> { new List<Vector2>(outline.points) };
        for (int cut = 0; cut < numCuts; cut++)
        {
            float angle = Random.Range(0f, (float)System.Math.PI);
            Vector2 normal = new Vector2(-Mathf.Sin(angle), Mathf.Cos(angle));
            List<List<Vector2>> next = new List<List<Vector2>>();
            foreach (List<Vector2> part in parts)
            {
                foreach (float side in new[] { 1f, -1f })
                {
                    List<Vector2> half = Clip(part, middle, normal * side);
                    if (half.Count >= 3)
                    {
                        next.Add(half);
                    }
                }
            }
            parts = next;
        }

        SpriteSlicer2DSliceInfo info = new SpriteSlicer2DSliceInfo { SlicedObject = sprite };
        SpriteRenderer art = sprite.GetComponent<SpriteRenderer>();
        foreach (List<Vector2> part in parts)
        {
            info.ChildObjects.Add(MakePiece(sprite, art, part, middle, explodeForce));
        }
        slicedSpriteInfo.Add(info);
        if (destroySlicedObjects)
        {
            Object.Destroy(sprite);
        }
    }

    // The part of the polygon on the side of the line through point that normal points to.
    static List<Vector2> Clip(List<Vector2> polygon, Vector2 point, Vector2 normal)
    {
        List<Vector2> result = new List<Vector2>();
        for (int i = 0; i < polygon.Count; i++)
        {
            Vector2 a = polygon[i], b = polygon[(i + 1) % polygon.Count];
            float da = Vector2.Dot(a - point, normal), db = Vector2.Dot(b - point, normal);
            if (da >= 0)
            {
                result.Add(a);
            }
            if ((da >= 0) != (db >= 0))
            {
                result.Add(a + (b - a) * (da / (da - db)));
            }
        }
        return result;
    }

    static GameObject MakePiece(GameObject original, SpriteRenderer art, List<Vector2> part, Vector2 middle, float explodeForce)
    {
        GameObject piece = new GameObject(original.name + " piece");
        piece.layer = original.layer;
        piece.transform.position = original.transform.position;
        piece.transform.rotation = original.transform.rotation;
        piece.transform.localScale = original.transform.lossyScale;
        if (art != null)
        {
            SpriteRenderer pieceArt = piece.AddComponent<SpriteRenderer>();
            pieceArt.sprite = art.sprite;
            pieceArt.color = art.color;
            pieceArt.material.color = art.material.color;
        }
        piece.AddComponent<PolygonCollider2D>().points = part.ToArray();

        Vector2 centre = Vector2.zero;
        foreach (Vector2 p in part)
        {
            centre += p;
        }
        centre /= part.Count;
        Vector2 away = (Vector2)original.transform.TransformPoint(centre) - (Vector2)original.transform.TransformPoint(middle);
        Rigidbody2D body = piece.AddComponent<Rigidbody2D>();
        body.bodyType = RigidbodyType2D.Dynamic;
        body.AddForce(away.normalized * explodeForce, ForceMode2D.Impulse);
        return piece;
    }
}
