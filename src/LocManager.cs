using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Reads the localisation table (CSV/Localisation: id, then one column a language in the order of
/// Languages) and hands out the text of the current language.
/// </summary>
public class LocManager
{
    #region Variables ---------------------------------------------------------------
    public enum Languages
    {
        English,
        Chinese_Simplified,
        Chinese_Traditional
    }

    private const string LOCALISATION_CSV = "CSV/Localisation";

    public static readonly LocManager instance = new LocManager();

    public Languages currentLanguage = Languages.English;

    private Dictionary<LocIDs, string[]> table = new Dictionary<LocIDs, string[]>();
    #endregion ----------------------------------------------------------------------

    private LocManager()
    {
        TextAsset asset = Resources.Load<TextAsset>(LOCALISATION_CSV);
        List<string[]> rows = PSUtils.CSV.PopulateFromCSV(asset, csvHasHeader: true);

        for (int i = 0; i < rows.Count; i++)
        {
            table[rows[i][0].ParseEnum<LocIDs>()] = rows[i];
        }
    }

    #region Public Methods ----------------------------------------------------------
    public string Get(LocIDs _id)
    {
        string[] row;
        // A text missing from the table shows its id, so it is easy to spot
        if (!table.TryGetValue(_id, out row))
            return _id.ToString();

        // Languages without a translation of this text fall back to English
        int column = 1 + (int)currentLanguage;
        if (column >= row.Length || row[column] == string.Empty)
            column = 1 + (int)Languages.English;

        return row[column];
    }
    #endregion -----------------------------------------------------------------------
}
