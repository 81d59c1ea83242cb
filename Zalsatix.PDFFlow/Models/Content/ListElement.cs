using Zalsatix.PDFFlow.Models.Enumerations;

namespace Zalsatix.PDFFlow.Models.Content
{
    /// <summary>
    /// Marks a paragraph as a list item: bulleted or numbered, its level, the indent per level and
    /// whether numbers show their parents ("1.2.").
    /// </summary>
    internal sealed class ListElement
    {
        public ListElement(ListType? listType, ListBullet? bullet, NumerationStyle? numeration, uint level,
            float levelLeftIndent, bool hierarchicNumeration)
        {
            ListType = listType;
            Bullet = bullet;
            NumerationStyle = numeration;
            Level = level;
            LevelLeftIndent = levelLeftIndent;
            HierarchicNumeration = hierarchicNumeration;
        }

        public ListType? ListType { get; }
        public ListBullet? Bullet { get; }
        public NumerationStyle? NumerationStyle { get; }
        public uint Level { get; }
        public float LevelLeftIndent { get; }
        public bool HierarchicNumeration { get; }
    }
}
