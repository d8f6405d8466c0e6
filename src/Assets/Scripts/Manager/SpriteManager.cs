/*
 * Sprite lookups that fall back to Blank: Resources paths are loaded on demand, and arrays are
 * read by index with bounds and null checks. Awake sets Instance.
 */
using UnityEngine;

/// <summary>
/// 图片管理 数组在Inspector中填写 缺少的图片用Blank(可为空)代替
/// 立绘 物品图标 技能图标从Resources读取: CharChatFig/{角色序号} ItemIcon/{物品ID} SkillIcon/{秘籍ID}
/// </summary>
public class SpriteManager : MonoBehaviour
{
    public static SpriteManager Instance;

    public Sprite Blank;
    public Sprite[] statImages = new Sprite[11];        //按(int)StatType
    public Sprite[] charHeadProtraits = new Sprite[32];  //按伙伴ID
    public Sprite[] itemFrameIamges = new Sprite[2];     //[0]普通 [1]选中
    public Sprite[] MiJiIcon = new Sprite[3];            //按(int)ItemLevel-1
    public Sprite[] tagSprite = new Sprite[2];           //[0]未选 [1]选中
    public Sprite[] itemLevelBGs = new Sprite[4];        //按(int)ItemLevel
    public Sprite[] mijiCardImages = new Sprite[3];      //按(int)ItemLevel-1

    private void Awake()
    {
        Instance = this;
    }

    public Sprite GetCharChatFig(int charIndex)
    {
        return LoadOrBlank("CharChatFig/" + charIndex);
    }

    public Sprite GetItemIconImage(string itemID)
    {
        return LoadOrBlank("ItemIcon/" + itemID);
    }

    public Sprite GetSkillIcon(string cardID)
    {
        return LoadOrBlank("SkillIcon/" + cardID);
    }

    public Sprite GetItemLevelBGColor(ItemLevel itemLevel)
    {
        return GetOrBlank(itemLevelBGs, (int)itemLevel);
    }

    public Sprite GetMijiCardImage(int index)
    {
        // The index is used as given, without subtracting 1.
        return GetOrBlank(mijiCardImages, index);
    }

    private Sprite LoadOrBlank(string path)
    {
        Sprite sprite = Resources.Load<Sprite>(path);
        // Resources.Load gives null for a missing path, which maps to Blank.
        return sprite != null ? sprite : Blank;
    }

    private Sprite GetOrBlank(Sprite[] sprites, int index)
    {
        // For itemLevelBGs of length 4, index 4 or -1 returns Blank.
        return index >= 0 && index < sprites.Length && sprites[index] != null ? sprites[index] : Blank;
    }
}
