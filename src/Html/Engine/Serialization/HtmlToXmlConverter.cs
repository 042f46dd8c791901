using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;

namespace Html.Engine.Serialization
{
    /// <summary>
    /// Конвертер из языка разметки HTML в XML-документ сущностей страницы сайта.
    /// </summary>
    public sealed class HtmlToXmlConverter : IHtmlToXmlConverter
    {
        /// <summary>
        /// Registers "script" as an element whose body is taken verbatim up to its closing tag
        /// instead of being parsed as markup; the dictionary value is never read, only the key.
        /// </summary>
        public HtmlToXmlConverter()
        {
            this.externalParsers.Add("script", null);
        }


        #region IHtmlToXmlConverter Members

        /// <summary>
        /// Добавить оптимизатор источника.
        /// </summary>
        /// <param name="optimalizator">Оптимизатор источника.</param>
        public void AddOptimalizator(IOptimalizator optimalizator)
        {
            this.optimalizators.Add(optimalizator);
        }

        /// <summary>
        /// Сконвертировать текст из HTML-формата в XML-документ.
        /// </summary>
        /// <param name="html">Текст страницы в языке разметки HTML.</param>
        /// <returns></returns>
        public XDocument Convert(string html)
        {
            // The end index is inclusive, so html.Length - 1 is the last character. An empty
            // string gives -1, and Parse then returns null, leaving the result element with no
            // children.
            return new XDocument(new XElement(XName.Get("result"), this.Parse(html, 0, html.Length - 1)));
        }

        #endregion

        /// <summary>
        ///  Конвертировать элементы из HTML-документа.
        /// </summary>
        /// <param name="data">Текст страницы в языке разметки HTML.</param>
        /// <param name="start">С какой позиции необходимо парсить HTML-страницу.</param>
        /// <param name="end">По какую позицию необходимо парсить HTML-страницу, не включая его саму.</param>
        /// <returns>Массив элементов, находящиеся из диапазона от <paramref name="start"/> до <paramref name="end"/>.</returns>
        private XElement[] Parse(string data, int start, int end)
        {
            // Whitespace is skipped on both sides of the doctype so that a leading "<!DOCTYPE
            // ...>" surrounded by blank lines is still stepped over before the first element.
            start = this.SkipWhiteSpaces(data, start, end);
            start = this.SkipDocType(data, start, end);
            start = this.SkipWhiteSpaces(data, start, end);
            // A -1 from any skip means the input ran out, so there is nothing to convert.
            if ((start == -1) || (start > end))
            {
                return null;
            }

            XElement[] result = null;
            char first = data[start];

            // Only input whose first significant character is '<' is parsed; plain text at the top
            // level yields null.
            switch (first)
            {
                case '<':
                    {
                        this.ParseElements(data, start, end, out result, x => true);
                        break;
                    }
            }

            return result;
        }

        /// <summary>
        /// Сконвертировать HTML-элемент в XML-элемент.
        /// </summary>
        /// <param name="data">Исходный HTML-документ.</param>
        /// <param name="start">Отступ в начала сконвертированного элемента.</param>
        /// <param name="end">Отступ в конца сконвертированного элемента.</param>
        /// <param name="elements">Элементы.</param>
        /// <param name="validator">Валидатор позволит убедиться в корректности элемента.
        /// Параметр принимает строковое название элемента и возвращает успешность/неуспешность проверки.</param>
        /// <returns></returns>
        private int ParseElements(string data, int start, int end, out XElement[] elements, Func<string, bool> validator)
        {
            var buffer = new List<XElement>();
            while (true)
            {
                XElement element;
                int newStart = this.ParseElement(data, start, end, out element);
                // The array is refreshed on every pass so the out value always holds the accepted
                // siblings, whichever return is taken.
                elements = buffer.ToArray();

                if (newStart == -1)
                {
                    string name;
                    // A closing tag whose name is not an open ancestor is a stray one; it is
                    // consumed and parsing continues. A closing tag that matches an ancestor ends
                    // this level so the ancestor can consume it.
                    int closing = this.ParseClosing(data, start, end, out name);
                    if (!string.IsNullOrEmpty(name) && !this.path.Contains(name.ToLower()))
                    {
                        start = closing;
                        continue;
                    }
                }

                // A rejected child is left unconsumed so that it becomes a sibling of the current
                // parent. This is how implicitly closed tags are handled, for example a new "li"
                // that cannot sit inside the open "li".
                if ((element != null) && (element.Name == "element") && !validator(element.Attribute("name").Value))
                {
                    return start;
                }

                if ((newStart == -1) || (element == null))
                {
                    return start;
                }

                start = newStart;
                buffer.Add(element);
            }
        }

        /// <summary>
        /// Parses one node at start: a comment, a processing instruction, text, or a tag with its
        /// attributes and children. It returns -1 when start is at a closing tag or the input runs
        /// out.
        /// </summary>
        private int ParseElement(string data, int start, int end, out XElement element)
        {
            XElement[] childElements = new XElement[] { };
            element = null;
            start = this.SkipWhiteSpaces(data, start, end);
            // Skip returns start + length on a match, and that is always greater than 0 here, so
            // "> 0" tests for a match.
            if (this.Skip(data, start, end, "</") > 0)
            {
                return -1;
            }

            if (this.Skip(data, start, end, "<!--") > 0)
            {
                return this.ParseComment(data, start, end, out element);
            }

            if (this.Skip(data, start, end, "<?") > 0)
            {
                return this.ParseControl(data, start, end, out element);
            }

            // Anything that does not begin with '<' is text up to the next '<'.
            if (this.Skip(data, start, end, "<") == -1)
            {
                return this.ParseLiteral(data, start, end, out element);
            }

            start = this.Skip(data, start, end, "<");
            start = this.SkipWhiteSpaces(data, start, end);
            start = this.SkipName(data, start, end, out string name, out string space);

            start = this.ParseAttributes(data, start, end, out XElement[] attributes);

            // HasContent is true for a tag closed by ">" and false for the self-closing "/>" form.
            // A bare "<" with no name also takes the else branch.
            if (!string.IsNullOrEmpty(name) && this.HasContent(data, start, end))
            {
                start = this.SkipWhiteSpaces(data, start, end);
                if (this.Skip(data, start, end, ">") > 0)
                {
                    start = this.Skip(data, start, end, ">");
                }

                // The Leaf hint, queried with the ancestor path from the root, marks a tag as
                // having no content (void elements such as "input"). Such a tag gets no children
                // and no closing-tag match.
                var opts = this.Filter(this.path.Reverse().ToArray(), name, this.optimalizators, OptimalizatorHint.Leaf);
                if (!opts.Any())
                {
                    // The position after ">" is kept so that, if no matching close is found, the
                    // tag can be treated as empty and its would-be children re-read as siblings.
                    var save = start;
                    // The path is pushed before the children are parsed and popped in finally. The
                    // stack must mirror the open tags even when parsing throws, because
                    // stray-closing-tag detection and the hints depend on it.
                    path.Push(name.ToLower());
                    try
                    {
                        opts = new IOptimalizator[] { };
                        if (path.Count > 0)
                            opts = this.Filter(path.Reverse().ToArray(), path.ElementAt(0), this.optimalizators, OptimalizatorHint.Entire);

                        if (this.HasExternalParser(name))
                        {
                            start = this.UseExternalParser(name, data, start, end, out childElements);
                        }
                        else
                        {
                            start = this.ParseElements(data, start, end, out childElements, x => !opts.Any(e => e.CannotBeParentFor(x)));
                        }

                        if (start == -1)
                        {
                            start = save;
                            childElements = new XElement[] { };
                        }
                        else
                        {
                            var start2 = start;

                            start = this.SkipWhiteSpaces(data, start, end);
                            start = this.Skip(data, start, end, "</");
                            start = this.Skip(data, start, end, name);
                            start = this.Skip(data, start, end, ">");

                            // With no closing tag found, a tag that some optimizer marks Entire
                            // under its ancestors keeps the children it collected. Any other
                            // unclosed tag falls back to being empty.
                            if (start == -1 && this.CanBeBigContainer(path.Skip(1).Reverse().ToArray(), name))
                            {
                                start = start2;
                            }
                            else if (start == -1)
                            {
                                start = save;
                                childElements = new XElement[] { };
                            }
                        }
                    }
                    finally
                    {
                        path.Pop();
                    }
                }
            }
            else
            {
                start = this.SkipWhiteSpaces(data, start, end);
                if (!string.IsNullOrEmpty(name))
                {
                    // A named self-closing tag consumes "/>". A nameless tag, such as "< foo>", is
                    // kept verbatim as text instead.
                    start = this.Skip(data, start, end, "/>");
                }
                else
                {
                    string value;
                    start = this.SkipUntilStrict(data, start, end, ">", out value);
                    element = new XElement("literal");
                    element.Add(new XCData("<" + value + ">"));
                }
            }

            // The element is built after the branches so that a named tag always gets one, even
            // when its close was missing.
            if (!string.IsNullOrEmpty(name))
            {
                element = new XElement("element");
                element.Add(new XAttribute("name", name));
                element.Add(attributes);
                element.Add(childElements);
                if (!string.IsNullOrEmpty(space))
                {
                    element.Add(new XAttribute("namespace", space));
                }
            }

            return start;
        }

        /// <summary>
        /// A comment is stored verbatim as a literal, delimiters included. It uses CDATA only when
        /// it spans lines, so single-line comments stay plain text.
        /// </summary>
        private int ParseComment(string data, int start, int end, out XElement comment)
        {
            comment = null;
            start = this.Skip(data, start, end, "<!--");
            string value;
            start = this.SkipUntilStrict(data, start, end, @"-->", out value);
            if (start == -1)
            {
                return -1;
            }

            value = "<!--" + value + "-->";
            comment = new XElement("literal");
            // Multi-line values are wrapped in CDATA, presumably so their line breaks and markup
            // survive as written.
            if (value.Contains('\r') || value.Contains('\n'))
            {
                comment.Add(new XCData(value));
            }
            else
            {
                comment.Add(value);
            }

            return start;
        }

        /// <summary>
        /// A processing instruction becomes a "control" element holding its trimmed inner text; an
        /// unterminated one fails the whole node with -1.
        /// </summary>
        private int ParseControl(string data, int start, int end, out XElement control)
        {
            control = null;
            start = this.Skip(data, start, end, "<?");
            string value;
            start = this.SkipUntilStrict(data, start, end, "?>", out value);
            if (start == -1)
            {
                return -1;
            }

            control = new XElement("control");
            control.Add(new XCData(value.Trim()));
            return start;
        }

        /// <summary>
        /// Text runs up to the next '&lt;'. Text at the very end with no following '&lt;' yields -1
        /// and is dropped.
        /// </summary>
        private int ParseLiteral(string data, int start, int end, out XElement literal)
        {
            literal = null;
            string value;

            start = this.SkipUntilAny(data, start, end, "<", out value);
            if (start == -1)
            {
                return -1;
            }

            // A run of "<<" is treated as text: every '<' directly followed by another '<' is
            // absorbed into the value. For example, "a<<b" gives the literal "a<" and resumes at
            // the second '<'.
            while (start + 1 < end && data[start + 1] == '<')
            {
                start++;
                value += '<';
            }

            value = value.Trim();

            literal = new XElement("literal");
            if (value.Contains('\r') || value.Contains('\n'))
            {
                literal.Add(new XCData(value));
            }
            else
            {
                literal.Add(value);
            }

            return start;
        }

        /// <summary>
        /// Collects attributes until none parses. Junk between them is skipped once via
        /// SkipSpoiled; two failures in a row end the list.
        /// </summary>
        private int ParseAttributes(string data, int start, int end, out XElement[] attributes)
        {
            var buffer = new List<XElement>();
            var isSpoiled = false;
            while (true)
            {
                XElement attribute;
                int newStart = this.ParseAttribute(data, start, end, out attribute);
                attributes = buffer.ToArray();

                if (isSpoiled)
                {
                    if ((newStart == -1) || (attribute == null))
                    {
                        return start;
                    }
                }

                if ((newStart == -1) || (attribute == null))
                {
                    newStart = this.SkipSpoiled(data, start, end);
                    // A failed skip, or one that did not advance, stops the loop; otherwise it
                    // would never end.
                    if ((newStart == -1) || (start == newStart))
                    {
                        return start;
                    }

                    isSpoiled = true;
                    start = newStart;
                }
                else
                {
                    isSpoiled = false;

                    start = newStart;
                    buffer.Add(attribute);
                }
            }
        }

        /// <summary>
        /// Пропустить повреждённые односимвольные последовательности из набора символов '/', '>',
        /// которые нельзя распознать как атрибуты.
        /// </summary>
        /// <param name="data">Исходный HTML-документ.</param>
        /// <param name="start">Начальная позиция в HTML-документе.</param>
        /// <param name="end">Конечная позиция в HTML-документе.</param>
        /// <returns> Позиция с которой можно продолжить поиск.</returns>
        private int SkipSpoiled(string data, int start, int end)
        {
            if ((start == -1))
            {
                return -1;
            }

            // Stops at a tag delimiter or at a character that can start a name, so parsing can
            // resume there.
            for (int index = start; index <= end; ++index)
            {
                char ch = data[index];
                switch (ch)
                {
                    case '<':
                    case '>':
                    case '/':
                        {
                            return index;
                        }
                }

                if (Char.IsLetter(ch) || Char.IsDigit(ch) || (ch == '-') || (ch == '_'))
                {
                    return index;
                }
            }

            return -1;
        }

        /// <summary>
        /// Handles name, name=value, name="value" and name='value'. A name with no value gets an
        /// empty value, and a step with no name yields no attribute but still advances.
        /// </summary>
        private int ParseAttribute(string data, int start, int end, out XElement attribute)
        {
            string name; // Наименование атрибута.
            string space; // Пространство имен.
            string value = string.Empty; // Значение атрибута.
            string quotation; // Кавычки в которые обрамлен атрибут.
            attribute = null;
            start = this.SkipWhiteSpaces(data, start, end); // 1. пропустить первые пробелы.
            start = this.SkipName(data, start, end, out name, out space); // 2. Пропустить наименование атрибута.
            start = this.SkipWhiteSpaces(data, start, end); // 3. пропустить символы до =
            if (this.Skip(data, start, end, "=") > -1)
            {
                start = this.Skip(data, start, end, "="); // пропустить =
                start = this.SkipWhiteSpaces(data, start, end); // 5. пропустить символы до "
                start = this.SkipQuotation(data, start, end, out quotation); // 6. пропустить закрывающиеся ".
                // With no quote the boundary is null, and the value ends at whitespace, ">" or
                // "/>".
                start = this.SkipUntilAny(data, start, end, quotation, out value); // 7. Пропустить значение атрибута.
                if (!string.IsNullOrEmpty(quotation))
                {
                    start = this.Skip(data, start, end, quotation); // 8. Пропустить закрывающие ".
                }

                start = this.SkipWhiteSpaces(data, start, end); // 9. пропустить всю вторичную информацию.
            }

            if (start == -1)
            {
                return -1;
            }

            if (!string.IsNullOrEmpty(name)) // 10. Попытка сконвертировать атрибут.
            {
                attribute = new XElement(XName.Get("attribute"));
                attribute.Add(new XAttribute(XName.Get("name"), name));
                attribute.Add(new XAttribute(XName.Get("value"), value));
                if (!string.IsNullOrEmpty(space))
                {
                    attribute.Add(new XAttribute("namespace", space));
                }
            }

            return start; // 11. Новый старт.
        }

        /// <summary>
        /// Пропуск пробельных символов.
        /// </summary>
        /// <param name="data">Исходный HTML-документ.</param>
        /// <param name="start">Начальная позиция в HTML-документе.</param>
        /// <param name="end">Конечная позиция в HTML-документе.</param>
        /// <returns> Позиция с которой можно продолжить поиск.</returns>
        private int SkipWhiteSpaces(string data, int start, int end)
        {
            if ((start == -1))
            {
                return -1;
            }

            // Unicode format characters, such as a byte-order mark, are skipped along with
            // whitespace.
            for (int index = start; index <= end; ++index)
            {
                var category = Char.GetUnicodeCategory(data, index);
                if (!Char.IsWhiteSpace(data[index]) && category != UnicodeCategory.Format)
                {
                    return index;
                }
            }

            return -1;
        }

        /// <summary>
        /// Пропуск документ-типа. Заголовка страницы.
        /// </summary>
        /// <param name="data">Исходный HTML-документ.</param>
        /// <param name="start">Начальная позиция в HTML-документе.</param>
        /// <param name="end">Конечная позиция в HTML-документе.</param>
        /// <returns> Позиция с которой можно продолжить поиск.</returns>
        private int SkipDocType(string data, int start, int end)
        {
            if (this.Skip(data, start, end, "<!--") > 0)
            {
                return start;
            }
            else if (this.Skip(data, start, end, "<!") == -1)
            {
                return start;
            }
            else
            {
                start = this.Skip(data, start, end, "<!");
            }

            string value;
            start = this.SkipUntilStrict(data, start, end, ">", out value);
            return start;
        }

        /// <summary>
        /// Пропустить наименование.
        /// </summary>
        /// <param name="data">Исходный HTML-документ.</param>
        /// <param name="start">Начальная позиция в HTML-документе.</param>
        /// <param name="end">Конечная позиция в HTML-документе.</param>
        /// <param name="name">Наименование в виде строки.</param>
        /// <param name="space">Пространство имён в виде строки.</param>
        /// <returns> Позиция с которой можно продолжить поиск.</returns>
        private int SkipName(string data, int start, int end, out string name, out string space)
        {
            if ((start == -1))
            {
                name = null;
                space = null;
                return -1;
            }

            // Names may hold letters, digits, '-', '_' and ':'. Prefixes are split off later by
            // ParseName.
            for (int index = start; index <= end; ++index)
            {
                if (!Char.IsLetterOrDigit(data[index]) && (data[index] != '-') &&
                    ((data[index] != ':') && (data[index] != '_')))
                {
                    this.ParseName(data.Substring(start, index - start), out name, out space);
                    return index;
                }
            }

            // A name that runs to the end of input yields -1, so the caller stops.
            this.ParseName(data.Substring(start, (end - start) + 1).ToLower(), out name, out space);
            return -1;
        }

        /// <summary>
        /// Определить из строки, её наименование и пространство имён.
        /// </summary>
        /// <param name="data">Строка из которой будет определено наименование.</param>
        /// <param name="name">Наименование в виде строки.</param>
        /// <param name="space">Пространство имён в виде строки.</param>
        private void ParseName(string data, out string name, out string space)
        {
            string context = data.ToLower();
            string[] parts = context.Split(new char[] { ':' }, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length == 0)
            {
                name = null;
                space = null;
            }
            else if (parts.Length == 1)
            {
                name = parts[0];
                space = null;
            }
            else
            {
                name = parts[1];
                space = parts[0];
            }
        }

        /// <summary>
        /// Пропуск символа кавычек.
        /// </summary>
        /// <param name="data">Исходный HTML-документ.</param>
        /// <param name="start">Начальная позиция в HTML-документе.</param>
        /// <param name="end">Конечная позиция в HTML-документе.</param>
        /// <param name="quotation">Кавычки.</param>
        /// <returns> Позиция с которой можно продолжить поиск.</returns>
        private int SkipQuotation(string data, int start, int end, out string quotation)
        {
            if ((start > end) || (start == -1))
            {
                quotation = null;
                return -1;
            }

            if ((data[start] != '"') && (data[start] != '\''))
            {
                quotation = null;
                return start;
            }

            quotation = data[start].ToString();
            return start + 1;
        }

        /// <summary>
        /// Парсер закрывающих XML-тегов.
        /// </summary>
        /// <param name="data">Исходная строка в которой ведется поиск.</param>
        /// <param name="start">Отступ от начала.</param>
        /// <param name="end">Отступ от конца.</param>
        /// <param name="result">Наименование найденного XML-тега.</param>
        /// <returns>Отступ, как результат конечной позиции найденного элемента.</returns>
        private int ParseClosing(string data, int start, int end, out string result)
        {
            if (start == -1)
            {
                result = null;
                return -1;
            }

            start = this.SkipWhiteSpaces(data, start, end);
            start = this.Skip(data, start, end, "</");
            start = this.SkipUntilStrict(data, start, end, ">", out result);
            return start;
        }

        /// <summary>
        /// Пропуск символов до тех пор пока не встретится один из символов из <paramref name="boundary"/>.
        /// </summary>
        /// <param name="data">Исходный HTML-документ.</param>
        /// <param name="start">Начальная позиция в HTML-документе.</param>
        /// <param name="end">Конечная позиция в HTML-документе.</param>
        /// <param name="boundary">Разграничивающая последовательность символов.</param>
        /// <param name="value">Последовательность символов ограниченная границами в виде символов из <paramref name="boundary"/>.</param>
        /// <returns> Позиция с которой можно продолжить поиск.</returns>
        private int SkipUntilAny(string data, int start, int end, string boundary, out string value)
        {
            if ((start == -1))
            {
                value = null;
                return -1;
            }

            for (int index = start; index <= end; ++index)
            {
                if (boundary != null && boundary.Contains(data[index]))
                {
                    value = data.Substring(start, index - start);
                    return index;
                }

                // A null boundary means an unquoted value, ended by whitespace or by a tag end
                // that may have whitespace before it.
                if ((boundary == null) && (Char.IsWhiteSpace(data[index]) || EndsWith(data, index, end, "/>") || EndsWith(data, index, end, ">")))
                {
                    value = data.Substring(start, index - start);
                    return index;
                }
            }

            value = string.Empty;
            return -1;
        }

        /// <summary>
        /// Matches pattern at position while ignoring whitespace between its characters, so "/
        /// &gt;" matches "/&gt;". The character at end itself is never examined.
        /// </summary>
        private bool EndsWith(string data, int position, int end, string pattern)
        {
            while (position < end)
            {
                if (pattern.Length == 0)
                    return true;

                if(Char.IsWhiteSpace(data[position]))
                {
                    position++;
                    continue;
                }

                if (pattern[0] == data[position])
                {
                    position++;
                    pattern = pattern.Substring(1);
                    continue;
                }
                
                return false;
            }
            
            return pattern.Length == 0;
        }

        /// <summary>
        /// Пропуск символов до тех пор пока не встретится парная последовательность символов из <paramref name="boundary"/>.
        /// </summary>
        /// <param name="data">Исходный HTML-документ.</param>
        /// <param name="start">Начальная позиция в HTML-документе.</param>
        /// <param name="end">Конечная позиция в HTML-документе.</param>
        /// <param name="boundary">Разграничивающая последовательность символов.</param>
        /// <param name="value">Последовательность символов ограниченная границами в виде последовательности символов из <paramref name="boundary"/>.</param>
        /// <returns> Позиция с которой можно продолжить поиск.</returns>
        private int SkipUntilStrict(string data, int start, int end, string boundary, out string value)
        {
            if ((start == -1))
            {
                value = null;
                return -1;
            }

            // The comparison ignores case, so "</SCRIPT>" also closes "script". The position
            // returned is just past the boundary.
            for (int index = start; index <= end; ++index)
            {
                int length = boundary.Length;
                int delta = Math.Min(length, end - index + 1);
                string subdata = data.Substring(index, delta);
                if (string.Equals(subdata, boundary, StringComparison.InvariantCultureIgnoreCase))
                {
                    value = data.Substring(start, index - start);
                    return index + length;
                }
            }

            value = string.Empty;
            return -1;
        }

        /// <summary>
        /// Пропуск символов в том случае, если они идентичны последовательности символов из <paramref name="toSkip"/>.
        /// </summary>
        /// <param name="data">Исходный HTML-документ.</param>
        /// <param name="start">Начальная позиция в HTML-документе.</param>
        /// <param name="end">Конечная позиция в HTML-документе.</param>
        /// <param name="toSkip">Последовательность символов, которые необходимо удалить.</param>
        /// <returns> Позиция с которой можно продолжить поиск.</returns>
        private int Skip(string data, int start, int end, string toSkip)
        {
            if ((start == -1))
            {
                return -1;
            }

            // Near the end of input the compared substring is shortened and can no longer be
            // equal, so the method returns -1 rather than reading past end.
            int delta = Math.Min(toSkip.Length, end - start + 1);
            string subdata = data.Substring(start, delta);
            if (string.Equals(subdata, toSkip, StringComparison.InvariantCultureIgnoreCase))
            {
                return start + toSkip.Length;
            }

            return -1;
        }

        /// <summary>
        /// Наличие внешней поддержки элемента.
        /// </summary>
        /// <param name="name">Имя элемента.</param>
        /// <returns></returns>
        private bool HasExternalParser(string name)
        {
            return this.externalParsers.ContainsKey(name);
        }

        /// <summary>
        /// Используить внешний парсер.
        /// </summary>
        /// <param name="name">Имя элемента.</param>
        /// <param name="data">Исходный HTML-документ.</param>
        /// <param name="start">Начальная позиция в HTML-документе.</param>
        /// <param name="end">Конечная позиция в HTML-документе.</param>
        /// <param name="result">Результат парсинга.</param>
        /// <returns> Позиция с которой можно продолжить поиск.</returns>
        private int UseExternalParser(string name, string data, int start, int end, out XElement[] result)
        {
            string value;
            // Everything up to the closing tag is kept as one CDATA literal.
            start = this.SkipUntilStrict(data, start, end, "</" + name + ">", out value);
            result = new[] { new XElement("literal") };    // note: Обернуть значение в <![CDATA[ ...]]>.
            result[0].Add(new XCData(value.Trim()));

            if (start >= 0)
            {
                // This steps back over the closing tag so that the caller's "</" + name + ">"
                // match consumes it. Nine is the length of "</script>", so this holds only for
                // that name.
                start -= 9;
            }

            return start;
        }

        /// <summary>
        /// Обнаружит было ли открывающий XML тэг.
        /// Например: если после символа '&gt;' идёт символ '&lt;' то это типичное открытие тэга.
        /// Если после символа '&gt;' идёт набор символов '/&lt;' то тэг не имеет содержимого.
        /// </summary>
        /// <param name="data">Парсимый XML-документ в виде строки.</param>
        /// <param name="start">Отступ в начале элемента.</param>
        /// <param name="end">Отступ в конце элемента.</param>
        /// <returns></returns>
        private bool HasContent(string data, int start, int end)
        {
            start = this.SkipWhiteSpaces(data, start, end);
            if (this.Skip(data, start, end, "</") > 0)
            {
                return true;
            }

            if (this.Skip(data, start, end, "/") > 0)
            {
                return false;
            }

            start = this.SkipWhiteSpaces(data, start, end);
            start = this.Skip(data, start, end, ">");
            return start > 0;
        }

        /// <summary>
        /// Keeps the optimizers whose hint for this name under owners has every flag of hint set.
        /// </summary>
        private IOptimalizator[] Filter(string[] owners, string name, IEnumerable<IOptimalizator> optimalizators, OptimalizatorHint hint)
        {
            IEnumerable<IOptimalizator> filter = optimalizators
                .Select(optimalizator => new { Optimalizator = optimalizator, Hint = optimalizator.GetHint(owners, name) })
                .Where(e => (e.Hint & hint) == hint)
                .Select(e => e.Optimalizator);
            return filter.ToArray();
        }

        /// <summary>
        /// True when any optimizer's hint includes Entire for this name under owners.
        /// </summary>
        private bool CanBeBigContainer(string[] owners, string name)
        {
            IEnumerable<OptimalizatorHint> optimzatorHints = this.optimalizators.Select(optimalizator => optimalizator.GetHint(owners, name));
            foreach (OptimalizatorHint optimizatorHint in optimzatorHints)
            {
                if ((optimizatorHint & OptimalizatorHint.Entire) == OptimalizatorHint.Entire)
                {
                    return true;
                }
            }

            return false;
        }

        #region Поля

        /// <summary>
        /// Последовательность оптимизаторов для источника данных.
        /// </summary>
        private List<IOptimalizator> optimalizators = new List<IOptimalizator>();

        /// <summary>
        /// Внешние поддерживаемые элементы.
        /// </summary>
        private IDictionary<string, object> externalParsers = new Dictionary<string, object>();

        /// <summary>
        /// Путь по дереву. Отражает вложенность элементов, полученную при рекурсивном прохождении по структуре.
        /// </summary>
        private Stack<string> path = new Stack<string>();

        #endregion
    }
}
