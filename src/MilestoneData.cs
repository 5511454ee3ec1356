/// <summary>
/// Builds one milestone from a CSV row: column 0 is parsed as the target, and column 1 is split on
/// commas into the unlock ids.
/// </summary>
public class MilestoneData
{
    public int milestoneTarget;
    public string[] unlockIDs;

    public MilestoneData(string[] _data)
    {
        milestoneTarget = _data[(int)CSVCols.MilestoneTarget].ParseInt();
        unlockIDs = _data[(int)CSVCols.CharacterUnlock].Split(',');
    }

    enum CSVCols
    {
        MilestoneTarget = 0,
        CharacterUnlock = 1,
        UnlockType = 2
    }
}
