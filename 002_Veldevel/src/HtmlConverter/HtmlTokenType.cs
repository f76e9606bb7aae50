namespace Veldevel.HtmlConverter
{
    // HTML 파싱 시 사용하는 토큰 종류
    internal enum HtmlTokenType
    {
        /// <summary>
        /// The values are implicit from 0, so OpeningTagStart is the default.
        /// </summary>
        OpeningTagStart,
        ClosingTagStart,
        TagEnd,
        EmptyTagEnd,
        EqualSign,
        Name,
        Atom,
        Text,
        Comment,
        EOF
    }
}
