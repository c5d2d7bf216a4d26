// Stand-in for Unity (UnityEngine.U2D): SpriteAtlas, a named set of sprites looked up by name.
using System.Collections.Generic;

namespace UnityEngine.U2D
{
    public class SpriteAtlas : Object
    {
        internal readonly List<Sprite> sprites = new List<Sprite>();

        // As Unity, the sprite is looked up by name (a "(Clone)" suffix on the stored one is ignored); null when absent.
        public Sprite GetSprite(string name)
        {
            foreach (Sprite sprite in sprites)
            {
                if (sprite == null) continue;
                string n = sprite.name ?? string.Empty;
                if (n.EndsWith("(Clone)")) n = n.Substring(0, n.Length - "(Clone)".Length);
                if (n == name) return sprite;
            }
            return null;
        }
    }
}
