/*
 * Enumerations for attribute quote style, node kinds, parse error codes and mixed-code fragment
 * kinds.
 */
namespace HtmlAgilityPack
{
    public enum AttributeValueQuote
    {
        SingleQuote,
        DoubleQuote,
    }
    /// <summary>
    /// Each value is a distinct bit, so flags combine; for example, Empty | Closed is 6.
    /// </summary>
    [System.Flags]
    public enum HtmlElementFlag
    {
        CData = 1,
        Empty = 2,
        Closed = 4,
        CanOverlap = 8,
    }
    public enum HtmlNodeType
    {
        Document,
        Element,
        Comment,
        Text,
    }
    public enum HtmlParseErrorCode
    {
        TagNotClosed,
        TagNotOpened,
        CharsetMismatch,
        EndTagNotRequired,
        EndTagInvalidHere,
    }
    public enum MixedCodeDocumentFragmentType
    {
        Code,
        Text,
    }
}
