/*
 * Declares only data holders and contracts for TextMesh Pro text: structs for index ranges and
 * line metrics of pages, tag attributes and sprites, two small enums, and interfaces for
 * rebuildable text elements and tweens, with no behavior of their own.
 */
using System;
using UnityEngine;
using UnityEngine.UI;


namespace TMPro
{    
    /// <summary>
    /// Serializable lets Unity save the regular and italic font asset pair with the object that
    /// holds it.
    /// </summary>
    [Serializable]
    public struct TMP_FontWeights
    {
        public TMP_FontAsset regularTypeface;
        public TMP_FontAsset italicTypeface;
    }


    public struct TMP_PageInfo
    {
        public int firstCharacterIndex;
        public int lastCharacterIndex;
        public float ascender;
        public float baseLine;
        public float descender;
    }


    public struct TagAttribute
    {
        public int startIndex;
        public int length;
        public int hashCode;
    }


    public struct XML_TagAttribute
    {
        public int nameHashCode;
        public TagType valueType;
        public int valueStartIndex;
        public int valueDecimalIndex;
        public int valueLength;
        public int valueHashCode;
    }


    public enum TMP_TextElementType { Character, Sprite }

    public enum CaretPosition { None, Left, Right}

    public struct TMP_SpriteInfo {
        public int spriteIndex;
        public int characterIndex;
        public int vertexIndex;
    }


    public interface ITextElement
    {
        Material sharedMaterial { get; }
        void Rebuild(CanvasUpdate update);
        int GetInstanceID();
    }

    /// <summary>
    /// No access modifier, so this interface is internal to its assembly.
    /// </summary>
    interface ITweenValue
    {
        void TweenValue(float floatPercentage);
        bool ignoreTimeScale { get; }
        float duration { get; }
        bool ValidTarget();
    }
}
