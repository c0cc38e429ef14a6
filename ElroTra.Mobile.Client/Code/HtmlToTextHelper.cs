/*
 * Turns an HTML string into plain text by parsing it with HtmlAgilityPack and walking the node
 * tree depth-first. It writes the decoded text and a CRLF before each paragraph. ConvertHtml sets
 * up the document and the writer. ConvertTo and ConvertContentTo call each other: the first
 * decides what to do with each node, and the second loops over a node's children.
 */
using HtmlAgilityPack;
using System.IO;

namespace ElroTra.Mobile.Client.Code
{
    public static class HtmlToTextHelper
    {
        public static string ConvertHtml(string html)
        {
            // Null input gives an empty string without parsing.
            if (html == null)
                return string.Empty;

            var doc = new HtmlDocument();
            doc.LoadHtml(html);
            using (var sw = new StringWriter())
            {
                ConvertTo(doc.DocumentNode, sw);
                sw.Flush();
                return sw.ToString();
            }
        }

        private static void ConvertContentTo(HtmlNode node, TextWriter outText)
        {
            foreach (var subnode in node.ChildNodes)
            {
                ConvertTo(subnode, outText);
            }
        }

        public static void ConvertTo(HtmlNode node, TextWriter outText)
        {
            // Node types that have no case here, such as comments, write nothing.
            switch (node.NodeType)
            {
                case HtmlNodeType.Document:
                    ConvertContentTo(node, outText);
                    break;

                case HtmlNodeType.Text:
                    // script and style must not be output
                    if (node.ParentNode.Name == "script" || node.ParentNode.Name == "style")
                        break;
                    // Text made only of whitespace is dropped, so "<b>a</b> <i>b</i>" comes out as
                    // "ab".
                    var html = (node as HtmlTextNode).Text;

                    // or we can decide on overlapped tags
                    if (HtmlNode.IsOverlappedClosingElement(html))
                        break;

                    // is it in fact a special closing node output as text?
                    if (html.Trim().Length > 0)
                        outText.Write(HtmlEntity.DeEntitize(html));
                    break;

                case HtmlNodeType.Element:
                    switch (node.Name)
                    {
                        case "p":
                            // treat paragraphs as crlf
                            outText.Write("\r\n");
                            break;
                    }

                    if (node.HasChildNodes)
                    {
                        ConvertContentTo(node, outText);
                    }
                    break;
            }
        }
    }
}
