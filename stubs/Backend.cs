// Stand-in for the settlement server behind ApiHandler: tables loaded from an XML data file, kept and answered in memory.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using TORREBEX.Communication;

namespace PELVORIO.Wpf.Core.Sdk
{
    /// <summary>
    /// Each element under the data file's root is a row of the table named like the element; its
    /// attributes are the columns. A request field that names a column selects the rows equal to it,
    /// where "!", an empty text or a 0 date mean any; the en_* fields are comma lists on a column.
    /// </summary>
    internal class Backend
    {
        private static readonly Dictionary<string, string> ListFields = new Dictionary<string, string>
        {
            { "en_allow_flag", "credit_type" },
            { "en_status", "div_credit_type" },
            { "en_business_flag", "business_flag" }
        };

        private readonly Dictionary<string, List<Dictionary<string, string>>> tables = new Dictionary<string, List<Dictionary<string, string>>>();

        public Backend(string dataFile)
        {
            foreach (var element in XDocument.Load(dataFile).Root.Elements())
            {
                Table(element.Name.LocalName).Add(element.Attributes().ToDictionary(a => a.Name.LocalName, a => a.Value));
            }
        }

        public List<Dictionary<string, string>> Select(string table, IEnumerable<KeyValuePair<string, string>> fields)
        {
            lock (tables)
            {
                return Copy(Find(table, fields));
            }
        }

        /// <summary>
        /// Runs a function with the request's fields and gives the answer rows.
        /// </summary>
        public List<Dictionary<string, string>> Run(int function, IEnumerable<KeyValuePair<string, string>> request)
        {
            var fields = new Dictionary<string, string>();
            foreach (var field in request)
            {
                fields[field.Key] = field.Value;
            }
            lock (tables)
            {
                return Copy(Answer(function, fields));
            }
        }

        private IEnumerable<Dictionary<string, string>> Answer(int function, Dictionary<string, string> fields)
        {
            var none = new Dictionary<string, string>[0];
            switch (function)
            {
                case 318001:
                    return Find("prodta", fields);
                case 318015:
                    return Find("prod", fields);
                case 318010:
                    return Find("noderule", fields);
                case 576870:
                    var settlements = Find("settlement", fields).Where(row => Between(row["init_date"], fields["begin_date"], fields["end_date"])).ToList();
                    if (fields["action_in"] == "1")
                    {
                        return new[] { Row("row_count", settlements.Count) };
                    }
                    int pageSize = int.Parse(fields["page_size"]);
                    return settlements.Skip((int.Parse(fields["page_no"]) - 1) * pageSize).Take(pageSize);
                case 576871:
                    foreach (var row in Update(function, "settlement", fields))
                    {
                        if (!row.ContainsKey("orig_fund_settle_date"))
                        {
                            row["orig_fund_settle_date"] = row["fund_settle_date"];
                        }
                        row["fund_settle_date"] = fields["settle_date"];
                    }
                    return none;
                case 318252:
                    Update(function, "settlement", fields);
                    return none;
                case 576874:
                    return Find("preclear", OnSettleDate(fields));
                case 576719:
                    var keys = OnSettleDate(fields);
                    keys["action_in"] = "0";
                    keys.Remove("delay_count");
                    foreach (var row in Update(function, "preclear", keys))
                    {
                        row["action_in"] = "1";
                        row["delay_count"] = fields["delay_count"];
                    }
                    return none;
                case 341305:
                    return Check("stockcheck", fields);
                case 341300:
                    return Check("fundcheck", fields);
                case 341306:
                    foreach (var row in Update(function, "stockcheck", fields))
                    {
                        row["adjust_flag"] = "x";
                    }
                    return none;
                default:
                    throw new ApiException("function not found", function.ToString());
            }
        }

        /// <summary>
        /// total_action 2: the node's max index; 1: the indexes in (begin_index, end_index];
        /// 0: the rows whose index is packed in settle_clob.
        /// </summary>
        private IEnumerable<Dictionary<string, string>> Check(string table, Dictionary<string, string> fields)
        {
            var rows = Find(table, fields);
            switch (fields["total_action"])
            {
                case "2":
                    return new[] { Row("max_index", rows.Select(Index).DefaultIfEmpty().Max()) };
                case "1":
                    int begin = int.Parse(fields["begin_index"]), end = int.Parse(fields["end_index"]);
                    return rows.Where(row => begin < Index(row) && Index(row) <= end);
                default:
                    var indexes = new T2UnPacker(Convert.FromBase64String(fields["settle_clob"])).Fields
                        .Where(f => f.Key == "indexno").Select(f => f.Value).ToList();
                    return rows.Where(row => indexes.Contains(row["indexno"]));
            }
        }

        private List<Dictionary<string, string>> Update(int function, string table, Dictionary<string, string> fields)
        {
            var rows = Find(table, fields);
            if (rows.Count == 0)
            {
                throw new ApiException("record not found", $"{function}/{table}");
            }
            return rows;
        }

        private List<Dictionary<string, string>> Find(string table, IEnumerable<KeyValuePair<string, string>> fields)
        {
            return Table(table).Where(row => fields.All(f => Matches(row, f.Key, f.Value))).ToList();
        }

        private static bool Matches(Dictionary<string, string> row, string name, string value)
        {
            if (string.IsNullOrEmpty(value) || value == "!" || (value == "0" && name.EndsWith("_date")))
            {
                return true;
            }
            bool isList = ListFields.TryGetValue(name, out string column);
            if (!row.TryGetValue(isList ? column : name, out string cell))
            {
                return true;
            }
            return isList ? value.Split(',').Contains(cell) : cell == value;
        }

        private static bool Between(string date, string begin, string end)
        {
            int day = int.Parse(date), from = int.Parse(begin), to = int.Parse(end);
            return (from == 0 || day >= from) && (to == 0 || day <= to);
        }

        /// <summary>
        /// The pre-clear requests' settle_date selects on fund_settle_date.
        /// </summary>
        private static Dictionary<string, string> OnSettleDate(Dictionary<string, string> fields)
        {
            var keys = new Dictionary<string, string>(fields);
            keys["fund_settle_date"] = keys["settle_date"];
            keys.Remove("settle_date");
            return keys;
        }

        private static int Index(Dictionary<string, string> row)
        {
            return int.Parse(row["indexno"]);
        }

        private static Dictionary<string, string> Row(string column, int value)
        {
            return new Dictionary<string, string> { { column, value.ToString() } };
        }

        private static List<Dictionary<string, string>> Copy(IEnumerable<Dictionary<string, string>> rows)
        {
            return rows.Select(row => new Dictionary<string, string>(row)).ToList();
        }

        private List<Dictionary<string, string>> Table(string name)
        {
            if (!tables.TryGetValue(name, out var rows))
            {
                tables[name] = rows = new List<Dictionary<string, string>>();
            }
            return rows;
        }
    }
}
