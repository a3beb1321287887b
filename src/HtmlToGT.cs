using System;
using System.Collections.Generic;
using System.Globalization;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;

namespace HtmlTool
{
    /// <summary>
    /// Turns an intro written in HTML into the blocks GText shows, in document order: one text block
    /// per paragraph (font size, bold, indent) and one image block per img. Colours have no place in
    /// GTexts and are dropped.
    /// </summary>
    public static class HtmlToGT
    {
        /// <summary>
        /// Size where the HTML gives none, the GTexts default.
        /// </summary>
        const int DefaultSize = 14;

        static readonly Regex tagReg = new Regex(@"<(/?)([a-zA-Z][a-zA-Z0-9]*)([^>]*)>");
        static readonly Regex dropReg = new Regex(@"<!--.*?-->|<(script|style)\b.*?</\1\s*>", RegexOptions.Singleline | RegexOptions.IgnoreCase);
        static readonly Regex srcReg = new Regex(@"\bsrc\s*=\s*[""']?([^""'\s>]+)", RegexOptions.IgnoreCase);
        static readonly Regex sizeReg = new Regex(@"font-size\s*:\s*([\d.]+)\s*(px|pt)?", RegexOptions.IgnoreCase);
        static readonly Regex boldReg = new Regex(@"font-weight\s*:\s*(bold|[6-9]00)", RegexOptions.IgnoreCase);
        static readonly Regex indentReg = new Regex(@"text-indent\s*:\s*[1-9]", RegexOptions.IgnoreCase);

        // Tags that start or end a paragraph, and tags that have no closing tag.
        static readonly HashSet<string> blocks = new HashSet<string> { "p", "div", "h1", "h2", "h3", "h4", "h5", "h6", "li", "ul", "ol", "table", "tr", "section", "blockquote", "hr" };
        static readonly HashSet<string> voids = new HashSet<string> { "br", "img", "hr", "input", "meta", "link", "wbr" };

        class Style
        {
            public string tag;
            public int size;
            public bool bold;
        }

        class Run
        {
            public string text;
            public int size;
            public bool bold;
        }

        /// <summary>
        /// Each string of removes is cut out of the HTML before it is read (e.g. "&nbsp;").
        /// </summary>
        public static List<GTexts> ConvertGT(string html, List<string> removes)
        {
            var result = new List<GTexts>();
            if (string.IsNullOrEmpty(html))
                return result;

            if (removes != null)
                foreach (var r in removes)
                    if (!string.IsNullOrEmpty(r))
                        html = html.Replace(r, "");
            html = dropReg.Replace(html, "");

            var styles = new List<Style> { new Style { tag = "", size = DefaultSize } };
            var runs = new List<Run>();
            bool indent = false;
            int pos = 0;
            foreach (Match m in tagReg.Matches(html))
            {
                AddText(runs, html.Substring(pos, m.Index - pos), styles[styles.Count - 1]);
                pos = m.Index + m.Length;

                string tag = m.Groups[2].Value.ToLowerInvariant();
                string attrs = m.Groups[3].Value;
                Style top = styles[styles.Count - 1];
                if (blocks.Contains(tag))
                {
                    Flush(result, runs, indent);
                    indent = m.Groups[1].Length == 0 && indentReg.IsMatch(attrs);
                }

                if (m.Groups[1].Length > 0)
                {
                    // A closing tag ends everything opened inside its element; a stray one is ignored.
                    int i = styles.FindLastIndex(s => s.tag == tag);
                    if (i > 0)
                        styles.RemoveRange(i, styles.Count - i);
                    continue;
                }

                if (tag == "br")
                {
                    runs.Add(new Run { text = "\n", size = top.size, bold = top.bold });
                }
                else if (tag == "img")
                {
                    Flush(result, runs, indent);
                    Match src = srcReg.Match(attrs);
                    if (src.Success)
                        result.Add(new GTexts(WebUtility.HtmlDecode(src.Groups[1].Value), top.size, gort: true));
                }

                if (!voids.Contains(tag) && !attrs.TrimEnd().EndsWith("/"))
                    styles.Add(Open(top, tag, attrs));
            }
            AddText(runs, html.Substring(pos), styles[styles.Count - 1]);
            Flush(result, runs, indent);
            return result;
        }

        /// <summary>
        /// The style inside a tag: its parent's, made bold by b/strong/headings/font-weight, resized by font-size (pt to px).
        /// </summary>
        static Style Open(Style parent, string tag, string attrs)
        {
            var s = new Style
            {
                tag = tag,
                size = parent.size,
                bold = parent.bold || tag == "b" || tag == "strong" || (tag.Length == 2 && tag[0] == 'h' && char.IsDigit(tag[1])) || boldReg.IsMatch(attrs)
            };
            Match fs = sizeReg.Match(attrs);
            if (fs.Success && float.TryParse(fs.Groups[1].Value, NumberStyles.Float, CultureInfo.InvariantCulture, out float v))
                s.size = (int)Math.Round(fs.Groups[2].Value.ToLowerInvariant() == "pt" ? v * 4 / 3 : v);
            return s;
        }

        /// <summary>
        /// Source white space collapses to one space, as a browser shows it; entities are decoded.
        /// </summary>
        static void AddText(List<Run> runs, string text, Style style)
        {
            text = WebUtility.HtmlDecode(Regex.Replace(text, @"[ \t\r\n]+", " "));
            if (text.Length > 0)
                runs.Add(new Run { text = text, size = style.size, bold = style.bold });
        }

        /// <summary>
        /// Ends the paragraph. It is bold when all its visible text is; otherwise its bold runs keep
        /// rich-text b tags. Its size is the largest it holds. Leading full-width or no-break spaces
        /// become the GTexts indent.
        /// </summary>
        static void Flush(List<GTexts> result, List<Run> runs, bool indent)
        {
            bool any = false, allBold = true;
            int size = 0;
            foreach (var r in runs)
            {
                if (r.text.Trim().Length == 0)
                    continue;
                any = true;
                allBold &= r.bold;
                size = Math.Max(size, r.size);
            }
            if (any)
            {
                var sb = new StringBuilder();
                foreach (var r in runs)
                    sb.Append(r.bold && !allBold && r.text.Trim().Length > 0 ? "<b>" + r.text + "</b>" : r.text);
                string text = Regex.Replace(sb.ToString(), " *\n *", "\n").Trim(' ', '\n');
                string body = text.TrimStart('\u3000', '\u00A0', ' ');
                result.Add(new GTexts(body, size, indent || body.Length < text.Length, allBold));
            }
            runs.Clear();
        }
    }
}
