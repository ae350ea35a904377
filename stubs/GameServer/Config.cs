// The game-server stand-in: reads the same config tables the client loads (StreamingAssets/Config/<Table>.json).
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace GameServerStandIn
{
    /// <summary>
    /// The rows of Config/&lt;Table&gt;.json ({"itemList":[{...},…]}), read once per table. A missing table has no rows.
    /// </summary>
    internal class Config
    {
        private readonly string mFolder;
        private readonly Dictionary<string, List<JsonElement>> mTables = new Dictionary<string, List<JsonElement>>();

        public Config(string _folder)
        {
            mFolder = _folder;
        }

        public List<JsonElement> Rows(string _table)
        {
            List<JsonElement> rows;
            if (mTables.TryGetValue(_table, out rows))
                return rows;
            rows = new List<JsonElement>();
            string path = Path.Combine(mFolder, _table + ".json");
            if (File.Exists(path))
            {
                JsonDocumentOptions options = new JsonDocumentOptions();
                options.AllowTrailingCommas = true;
                options.CommentHandling = JsonCommentHandling.Skip;
                using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(path), options))
                {
                    JsonElement list;
                    // The row list is "itemList" in most tables, "items" in a few (TaskTable, TaskTypeTable).
                    if (doc.RootElement.ValueKind == JsonValueKind.Object
                        && (doc.RootElement.TryGetProperty("itemList", out list) || doc.RootElement.TryGetProperty("items", out list))
                        && list.ValueKind == JsonValueKind.Array)
                    {
                        foreach (JsonElement row in list.EnumerateArray())
                            rows.Add(row.Clone());
                    }
                }
            }
            else
            {
                GameServer.Log("no table " + path);
            }
            mTables[_table] = rows;
            return rows;
        }

        /// <summary>The row whose "id" is _id, or null.</summary>
        public JsonElement? Row(string _table, int _id)
        {
            foreach (JsonElement row in Rows(_table))
            {
                if (Int(row, "id") == _id)
                    return row;
            }
            return null;
        }

        public static int Int(JsonElement _row, string _field)
        {
            JsonElement v;
            if (!_row.TryGetProperty(_field, out v))
                return 0;
            if (v.ValueKind == JsonValueKind.Number)
                return (int)v.GetDouble();
            int n;
            return v.ValueKind == JsonValueKind.String && int.TryParse(v.GetString(), out n) ? n : 0;
        }

        public static string Str(JsonElement _row, string _field)
        {
            JsonElement v;
            if (!_row.TryGetProperty(_field, out v))
                return string.Empty;
            return v.ValueKind == JsonValueKind.String ? v.GetString() : v.GetRawText();
        }

        /// <summary>A Vector3 field ({"x":…,"y":…,"z":…}) as the protocol sends positions: each coordinate * 10.</summary>
        public static int[] Pos10(JsonElement _row, string _field)
        {
            int[] pos = new int[3];
            JsonElement v;
            if (_row.TryGetProperty(_field, out v) && v.ValueKind == JsonValueKind.Object)
            {
                string[] axes = { "x", "y", "z" };
                for (int i = 0; i < 3; i++)
                {
                    JsonElement a;
                    if (v.TryGetProperty(axes[i], out a) && a.ValueKind == JsonValueKind.Number)
                        pos[i] = (int)(a.GetDouble() * 10);
                }
            }
            return pos;
        }
    }
}
