// Stand-in for UnityEngine.U2D.SpriteAtlas: sprites are blank placeholders, so the atlas hands out a
// blank sprite under any name.
namespace UnityEngine.U2D
{
    public class SpriteAtlas : Object
    {
        /// A (blank) sprite of this name.
        public Sprite GetSprite(string name) => new Sprite { name = name };
    }
}
