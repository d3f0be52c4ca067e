// Stand-in for 2D Toolkit's sprites, sprite collections and the static sprite batcher: they keep what they are given and draw nothing.
using System.Collections.Generic;
using UnityEngine;

public class tk2dBaseSprite : MonoBehaviour
{
    // Sprite ids for sprites set by name, shared by every sprite: one stable id per name.
    static readonly Dictionary<string, int> spriteIds = new Dictionary<string, int>();

    Color _color = Color.white;
    Vector3 _scale = Vector3.one;
    bool _flipX;
    bool _flipY;
    int _spriteId;
    int _sortingOrder;
    string _spriteName;
    tk2dSpriteDefinition _definition = new tk2dSpriteDefinition();

    public Color color { get { return _color; } set { _color = value; } }
    public Vector3 scale { get { return _scale; } set { _scale = value; } }
    public bool FlipX { get { return _flipX; } set { _flipX = value; } }
    public bool FlipY { get { return _flipY; } set { _flipY = value; } }
    public int SortingOrder { get { return _sortingOrder; } set { _sortingOrder = value; } }

    public int spriteId
    {
        get { return _spriteId; }
        set
        {
            _spriteId = value;
            _spriteName = null;
            foreach (KeyValuePair<string, int> pair in spriteIds)
                if (pair.Value == value) _spriteName = pair.Key;
            _definition.name = _spriteName;
        }
    }

    // The definition of the sprite shown: its name and its bounds (a unit box unless set).
    public tk2dSpriteDefinition CurrentSprite { get { return _definition; } }

    public void SetSprite(string spriteName)
    {
        _spriteId = SpriteIdByName(spriteIds, spriteName);
        _spriteName = spriteName;
        _definition.name = spriteName;
    }

    // The sprite's local bounds: its definition's bounds scaled by the sprite's scale.
    public Bounds GetBounds()
    {
        Bounds b = _definition.GetBounds();
        Vector3 c = b.center, s = b.size;
        return new Bounds(new Vector3(c.x * _scale.x, c.y * _scale.y, c.z * _scale.z),
            new Vector3(Mathf.Abs(s.x * _scale.x), Mathf.Abs(s.y * _scale.y), Mathf.Abs(s.z * _scale.z)));
    }

    internal static int SpriteIdByName(Dictionary<string, int> ids, string name)
    {
        int id;
        if (!ids.TryGetValue(name, out id))
        {
            id = ids.Count;
            ids.Add(name, id);
        }
        return id;
    }
}

public class tk2dSprite : tk2dBaseSprite
{
}

public class tk2dSlicedSprite : tk2dBaseSprite
{
    Vector2 _dimensions = new Vector2(50f, 50f);

    // The sprite's size in pixels.
    public Vector2 dimensions { get { return _dimensions; } set { _dimensions = value; } }
}

public class tk2dTiledSprite : tk2dBaseSprite
{
}

[System.Serializable]
public class tk2dSpriteDefinition
{
    public string name;
    public Bounds bounds = new Bounds(Vector3.zero, Vector3.one);

    public Bounds GetBounds()
    {
        return bounds;
    }
}

[System.Serializable]
public class tk2dSpriteCollectionSize
{
    public float pixelsPerMeter = 100f;
}

public class tk2dSpriteCollection : MonoBehaviour
{
    public tk2dSpriteCollectionSize sizeDef = new tk2dSpriteCollectionSize();
}

public class tk2dSpriteCollectionData : MonoBehaviour
{
    // One stable id per sprite name, given in the order the names are first asked for.
    Dictionary<string, int> spriteIds = new Dictionary<string, int>();

    public int GetSpriteIdByName(string name)
    {
        return tk2dBaseSprite.SpriteIdByName(spriteIds, name);
    }
}

[System.Serializable]
public class tk2dBatchedSprite
{
    public Matrix4x4 relativeMatrix = Matrix4x4.identity;
    public tk2dSpriteCollectionData spriteCollection;
    public int spriteId;
}

public class tk2dStaticSpriteBatcher : MonoBehaviour
{
    [System.Flags]
    public enum Flags
    {
        None = 0,
        GenerateCollider = 1,
    }

    public tk2dBatchedSprite[] batchedSprites;
    Flags flags = Flags.GenerateCollider;

    public void SetFlag(Flags flag, bool value)
    {
        if (value) flags |= flag;
        else flags &= ~flag;
    }

    // Builds nothing: there is no mesh to draw and no collider to generate.
    public void Build()
    {
    }
}
