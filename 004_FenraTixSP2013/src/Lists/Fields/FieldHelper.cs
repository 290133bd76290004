using Microsoft.SharePoint;
using System;
using System.Collections.Generic;

namespace FenraTix.SP2013.Lists.Fields
{
    /// <summary>
    /// Static helpers for SPField values: building a name key for a field, and splitting
    /// multi-value field strings into their parts.
    /// </summary>
    public static class FieldHelper
    {
        /// <summary>
        /// This method is used when a combined field/value string is need for map creatings, or key names for a data dictionary, etc.
        /// 
        /// The combination is necessary because fields with the same name can exist in the same SPWeb.
        /// 
        /// If both act as the same field in terms of linking between lists, then SPField.Id should be used instead.
        /// </summary>
        /// <param name="field"></param>
        /// <returns></returns>
        public static string GetFullFieldTitle(SPField field)
        {
            // This check runs before any member of field is read.
            if (field == null)
            {
                throw new ArgumentException("Field cannot be null", "field");
            }

            // Appending AuthoringInfo keeps two fields with the same Title apart. Trim drops the
            // trailing space when AuthoringInfo is null or empty, so "Status" comes back rather
            // than "Status ".
            return (field.Title + " " + (field.AuthoringInfo ?? "")).Trim();
        }

        /// <summary>
        /// Parses a delimited field string in to a collection of values, defaulting to Semicolon as the delimiter.
        /// </summary>
        /// <param name="fieldValue"></param>
        /// <returns></returns>
        public static List<string> ParseMultiColumnValue(string fieldValue)
        {
            // Delimiter type 0 means the ";#" separator pair.
            return ParseMultiColumnValue(fieldValue, 0);
        }

        /// <summary>
        /// Parses a delimited field string in to a collection of values.  The delimiter to use is denoted in delimiterType.
        /// 
        /// 0 = Semicolon
        /// 1 = Comma
        /// 
        /// (Any other value will use comma as the delimiter.)
        /// </summary>
        /// <param name="fieldValue"></param>
        /// <param name="delimiterType"></param>
        /// <returns></returns>
        public static List<string> ParseMultiColumnValue(string fieldValue, int delimiterType)
        {
            // With includeEmpty false, a null or empty input gives an empty list rather than a
            // list holding one empty string.
            return ParseMultiColumnValue(fieldValue, delimiterType, false);
        }

        /// <summary>
        /// Parses a delimited field string in to a collection of values.  The delimiter to use is denoted in delimiterType.
        /// 
        /// 0 = Semicolon
        /// 1 = Comma
        /// 
        /// (Any other value will use comma as the delimiter.)
        /// 
        /// This overload provides the includeEmpty to control the value of the returned collection when fieldValue is null, or empty.
        /// 
        /// If true, an empty string will be included in the collection.
        /// If false, the method will just return the empty collection.
        /// </summary>
        /// <param name="fieldValue"></param>
        /// <param name="delimiterType"></param>
        /// <returns></returns>
        public static List<string> ParseMultiColumnValue(string fieldValue, int delimiterType, bool includeEmpty)
        {
            List<string> subColumnValues;
            // The try variant returns false for a separator char followed by anything other than
            // the follow marker or a second separator char. The caller turns that into an
            // ArgumentException.
            if (!TryParseMultiColumnValue(fieldValue, delimiterType, includeEmpty, out subColumnValues))
            {
                throw new ArgumentException();
            }
            return subColumnValues;
        }

        private static bool TryParseMultiColumnValue(string fieldValue, int delimiterType, bool includeEmpty, out List<string> subColumnValues)
        {
            // The list is created first, so callers get a list even when fieldValue is null or
            // empty.
            subColumnValues = new List<string>();
            if (!String.IsNullOrEmpty(fieldValue))
            {
                char separatorMarker = '#';
                // Items are split on a two-char pair, the lead char followed by '#'. Type 0 uses
                // ";#" and any other value uses ",#".
                String separatorString = ";" + separatorMarker;
                if (delimiterType != 0)
                {
                    separatorString = "," + separatorMarker;
                }
                if (separatorString.Length != 2)
                {
                    return false;
                }
                char leadSeparator = separatorString[0];
                char followSeparator = separatorString[1];
                // A doubled lead char (";;") escapes a literal separator inside an item. It is
                // collapsed back to one char only when hasEscapedSeparator was set for that item.
                string fullSeparator = new String(leadSeparator, 2);
                string halfSeparator = new String(leadSeparator, 1);
                int itemStart = 0;
                // A leading pair (as in ";#a;#b") is skipped so it does not yield an item. An
                // empty string is recorded for it only if includeEmpty is set.
                if (fieldValue.StartsWith(separatorString, StringComparison.Ordinal))
                {
                    if (includeEmpty)
                    {
                        subColumnValues.Add(String.Empty);
                    }
                    itemStart = separatorString.Length;
                }
                // itemStart marks where the current item starts. i scans ahead until it reaches
                // the next separator pair or the end of the string.
                int i = itemStart;
                bool hasEscapedSeparator = false;
                while (i < fieldValue.Length)
                {
                    if (fieldValue[i] == leadSeparator)
                    {
                        i++;
                        // A lead char as the very last char ends the scan. The final item then
                        // keeps that char, because i has moved past it.
                        if (i >= fieldValue.Length)
                        {
                            break;
                        }
                        if (fieldValue[i] != followSeparator)
                        {
                            // A lone lead char followed by any other char makes the input invalid.
                            if (fieldValue[i] != leadSeparator)
                            {
                                return false;
                            }
                            // An escaped pair is stepped over as a whole so its second char is not
                            // taken as a new lead. hasEscapedSeparator records that this item needs
                            // unescaping.
                            i++;
                            hasEscapedSeparator = true;
                            continue;
                        }
                        else
                        {
                            // A non-empty item ends here. Example: in "a;;b;#c" the first item is
                            // "a;;b", which becomes "a;b" after unescaping.
                            if ((i - 1) > itemStart)
                            {
                                var value = fieldValue.Substring(itemStart, (i - itemStart) - 1);
                                if (hasEscapedSeparator)
                                {
                                    value = value.Replace(fullSeparator, halfSeparator);
                                }
                                subColumnValues.Add(value);
                                hasEscapedSeparator = false;
                            }
                            else
                            {
                                // Two pairs in a row (";#;#") yield an empty item, whatever
                                // includeEmpty says.
                                subColumnValues.Add(String.Empty);
                            }
                            i++;
                            itemStart = i;
                            continue;
                        }
                    }
                    i++;
                }
                // The text after the last pair is the final item. Example: ";#a;#b" gives ["a",
                // "b"].
                if (i > itemStart)
                {
                    var value = fieldValue.Substring(itemStart, i - itemStart);
                    if (hasEscapedSeparator)
                    {
                        value = value.Replace(fullSeparator, halfSeparator);
                    }
                    subColumnValues.Add(value);
                }
                else if (includeEmpty)
                {
                    subColumnValues.Add(String.Empty);
                }
            }
            else if (includeEmpty)
            {
                subColumnValues.Add(String.Empty);
            }
            return true;
        }
    }
}
