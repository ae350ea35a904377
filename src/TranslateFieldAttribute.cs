using System;

/// <summary>
/// Marks a config-table string field whose text is translated when the tables are converted
/// ("转表时自动转换语言"): the table tool swaps it for the text of the target language. The game
/// itself only carries the mark.
/// </summary>
[AttributeUsage(AttributeTargets.Field, AllowMultiple = false, Inherited = true)]
public class TranslateFieldAttribute : Attribute
{
}
