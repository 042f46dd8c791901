/*
 * Maps the table tag to a Table built from its attributes, then routes nested rows, cells and the
 * caption into it. OnCreate reads sizes, colour, spacing and summary. It also translates the
 * frame, rules and align words through static tables. Process dispatches on the path after any
 * leading thead, tbody or tfoot is dropped. A tr adds a row, a th or td adds a cell to the last
 * row, and a caption sets the caption text.
 */
using System;
using System.Collections.Generic;
using Html.Engine.Domain;
using Html.Engine.Domain.Core;
using Html.Engine.Domain.Tables;
using Html.Engine.Serialization;
using System.Linq;

namespace Html.Engine.Serialization.Maps
{
    internal sealed class TableElementMap : ElementMap
    {
        /// <summary>
        /// These word tables for frame, rules and align are filled once by the static constructor.
        /// A duplicate word passed to Add would throw and make the type initializer fail.
        /// </summary>
        private static IDictionary<String, TableFrameType> TableFrameTypeMap;
        private static IDictionary<String, TableRulesType> TableRulesTypeMap;
        private static IDictionary<String, TableAlignment> TableAlignmentMap;

        static TableElementMap()
        {
            TableFrameTypeMap = new Dictionary<String, TableFrameType>();
            TableRulesTypeMap = new Dictionary<String, TableRulesType>();
            TableAlignmentMap = new Dictionary<string, TableAlignment>();

            TableFrameTypeMap.Add("above", TableFrameType.Top);
            TableFrameTypeMap.Add("below", TableFrameType.Bottom);
            // border and box both mean all four sides.
            TableFrameTypeMap.Add("border", TableFrameType.All);
            TableFrameTypeMap.Add("box", TableFrameType.All);
            // hsides is Top|Bottom, 0x1|0x2 = 0x3; vsides below is Left|Right = 0xC.
            TableFrameTypeMap.Add("hsides", TableFrameType.Top | TableFrameType.Bottom);
            TableFrameTypeMap.Add("lhs", TableFrameType.Left);
            TableFrameTypeMap.Add("rhs", TableFrameType.Right);
            // void maps to None, the same zero value as no flags set.
            TableFrameTypeMap.Add("void", TableFrameType.None);
            TableFrameTypeMap.Add("vsides", TableFrameType.Left | TableFrameType.Right);

            // all maps to Both, which is 3; cols means vertical rules and rows means horizontal
            // ones.
            TableRulesTypeMap.Add("all", TableRulesType.Both);
            TableRulesTypeMap.Add("cols", TableRulesType.Verical);
            TableRulesTypeMap.Add("rows", TableRulesType.Horizontal);
            TableRulesTypeMap.Add("groups", TableRulesType.Groups);
            TableRulesTypeMap.Add("none", TableRulesType.None);

            TableAlignmentMap.Add("center", TableAlignment.Center);
            // left maps to Default, which equals Left.
            TableAlignmentMap.Add("left", TableAlignment.Default);
            TableAlignmentMap.Add("right", TableAlignment.Right);
        }

        private const String AlignKey = "align";
        private const String BorderKey = "border";
        private const String BackcolorKey = "bgcolor";
        private const String CellPaddingKey = "cellpadding";
        private const String CellSpacingKey = "cellspacing";
        private const String FrameKey = "frame";
        private const String HeightKey = "height";
        private const String RulesKey = "rules";
        private const String SummaryKey = "summary";
        private const String WidthKey = "width";

        public override String[] GetNames()
        {
            return new String[] {"table"};
        }

        protected override Element OnCreate(IDeserializationContext context)
        {
            // These are kept as raw strings; the sizes among them are parsed into Length values
            // when the Table is built below.
            String border = context.GetAttribute(BorderKey);
            String bgcolor = context.GetAttribute(BackcolorKey);
            String cellpadding = context.GetAttribute(CellPaddingKey);
            String cellspacing = context.GetAttribute(CellSpacingKey);
            String summary = context.GetAttribute(SummaryKey);

            String frame = context.GetAttribute(FrameKey);
            // For example, frame=hsides gives Top|Bottom.
            TableFrameType frametype = ParseFlags(TableFrameTypeMap, frame);

            String height = context.GetAttribute(HeightKey);
            String width = context.GetAttribute(WidthKey);

            String rules = context.GetAttribute(RulesKey);
            TableRulesType rulestype = ParseFlags(TableRulesTypeMap, rules);

            String align = context.GetAttribute(AlignKey);
            // align is a single value rather than a flag set, but it goes through the same
            // ParseFlags translation; align=center gives Center.
            TableAlignment aligntype = ParseFlags(TableAlignmentMap, align);

            // bgcolor and summary stay raw strings. border, cellpadding, cellspacing, height and
            // width go through Length.Parse even when absent.
            return new Table()
            {
                Border = Length.Parse(border),
                Backcolor = bgcolor,
                CellPadding = Length.Parse(cellpadding),
                CellSpacing = Length.Parse(cellspacing),
                Summary = summary,
                Frame = frametype,
                Rules = rulestype,
                Align = aligntype,
                Height = Length.Parse(height),
                Width = Length.Parse(width),
            };
        }

        /// <summary>
        /// Content at or below a th or td goes to the current cell, created with its row when
        /// missing; content at any other path, such as a caption, goes to the table itself.
        /// </summary>
        public override Domain.Element GetCurrentElement(Domain.Element element, IDeserializationContext context)
        {
            // The trailing dot lets the prefix test match tr.td itself and deeper paths such as
            // tr.td.b, while a path such as tr.tdx does not match.
            String path = GetRowPath(context) + ".";
            if (!path.StartsWith("tr.th.") && !path.StartsWith("tr.td."))
                return base.GetCurrentElement(element, context);

            // This only works on the Table that OnCreate made.
            Table table = (Table)element;
            // Content always goes to the last row that GetRows returns.
            Row row = table.GetRows().LastOrDefault();

            // With no row yet, one is created so the content still has a cell to land in.
            if(row == null)
                row = table.AddRow();

            // The last cell of that row is used, or a new one is added when the row is empty. For
            // example, tr.td.span content in a table whose only row has two cells goes to the
            // second cell.
            Cell cell = table.GetCells(row).LastOrDefault();

            if (cell == null)
                cell = table.AddCell(row);

            return cell;
        }

        /// <summary>
        /// Only the four paths below are handled; deeper paths such as tr.td.b fall through and do
        /// nothing here.
        /// </summary>
        public override void Process(Element element, IDeserializationContext context)
        {
            switch (GetRowPath(context))
            {
                // Each tr adds a new row; later cells and content attach to it as the last row.
                case ("tr"):
                    this.ProcessRow((Table)element, context);
                    break;

                // th and td are handled the same way: a new cell is added on the last row and the
                // core attributes are applied.
                case ("tr.th"):
                    this.ProcessHeader((Table)element, context);
                    break;

                case ("tr.td"):
                    this.ProcessDataCell((Table)element, context);
                    break;

                case("caption"):
                    this.ProcessCaption((Table)element, context);
                    break;
            }
        }

        /// <summary>
        /// The path with a leading thead, tbody or tfoot left out, so their rows count as the
        /// table's own.
        /// </summary>
        private static String GetRowPath(IDeserializationContext context)
        {
            return JoinPath(context.GetPath().SkipWhile(x => x == "thead" || x == "tbody" || x == "tfoot").ToArray());
        }

        private void ProcessRow(Table table, IDeserializationContext context)
        {
            table.AddRow();
        }

        private void ProcessHeader(Table table, IDeserializationContext context)
        {
            // Enumerable.Last throws on an empty sequence, so a th path needs a row already added,
            // normally by an earlier tr.
            Row row = table.GetRows().Last();
            // A cell is appended on every call, so two th nodes in one row give two cells.
            Cell cell = table.AddCell(row);

            ProcessCoreAttributes(cell, context);
        }

        private void ProcessDataCell(Table table, IDeserializationContext context)
        {
            // As in ProcessHeader, Last requires an existing row.
            Row row = table.GetRows().Last();
            Cell cell = table.AddCell(row);

            ProcessCoreAttributes(cell, context);
        }

        private void ProcessCaption(Table table, IDeserializationContext context)
        {
            // Only the first literal is kept; a caption with no text sets Caption to null, unlike
            // the page title, which falls back to an empty string.
            table.Caption = context.GetLiterals().FirstOrDefault();
        }
    }
}
